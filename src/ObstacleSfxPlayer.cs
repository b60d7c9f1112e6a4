/*
 * Plays a sound chosen by the obstacle's collision result each time ObstacleManager reports a
 * player collision.
 */
using UnityEngine;
using ZenvaVio;

/// <summary>
/// Sound Effect Player on player hitting an obstacle.
/// </summary>
public class ObstacleSfxPlayer : MonoBehaviour
{
    [SerializeField] protected string m_playerDamageSound = "PC_HIT";
    [SerializeField] protected string m_playerGrazeSound = string.Empty;
    [SerializeField] protected string m_smallObjectDestroyedSound = "ENV_SMASH_OBJ_SMALL";
    [SerializeField] protected string m_bigObjectDestroyedSound = "ENV_SMASH_OBJ_BIG";

    /// <summary>
    /// Subscribes only if ObstacleManager already exists when Start runs; otherwise this player
    /// stays silent.
    /// </summary>
    void Start()
    {
        if (null != ObstacleManager.instance)
        {
            ObstacleManager.instance.onPlayerHitObstacle += OnPlayerHitObstacle;
        }
    }

    private void OnPlayerHitObstacle(Obstacle _obstacle, Player _player)
    {
        // Destroyed obstacles use the big sound only for LARGE size and the small one otherwise;
        // any other result plays nothing.
        switch (_obstacle.collisionResult)
        {
            case Obstacle.CollisionResult.GRAZE:
                {
                    SoundPlayer.PlaySfx(m_playerGrazeSound);
                }
                break;
            case Obstacle.CollisionResult.PLAYER_HIT:
                {
                    SoundPlayer.PlaySfx(m_playerDamageSound);
                }
                break;
            case Obstacle.CollisionResult.OBJECT_DESTROYED:
                {
                    if (_obstacle.size == Obstacle.ObjectSize.LARGE)
                    {
                        SoundPlayer.PlaySfx(m_bigObjectDestroyedSound);
                    }
                    else
                    {
                        SoundPlayer.PlaySfx(m_smallObjectDestroyedSound);
                    }
                }
                break;
            default:
                break;
        }
    }
}
