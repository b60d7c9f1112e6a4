/*
 * Numbers social networks from 0 in declared order, and Max follows the last entry, so its value
 * of 6 equals their count.
 */
using UnityEngine;

/**
 * Media enum
 * */
public enum SocialNetworkType
{
    Twitter = 0,
    Facebook,
    SinaWeibo,
    TencentWeibo,
    Line,
    Wechat,
    Max
}
