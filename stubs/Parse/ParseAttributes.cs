// Replacement for the Parse SDK: the attributes that name a ParseObject subclass's class and fields.
using System;

namespace Parse
{
	[AttributeUsage(AttributeTargets.Class)]
	public class ParseClassNameAttribute : Attribute
	{
		public ParseClassNameAttribute(string className) { ClassName = className; }
		public string ClassName { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class ParseFieldNameAttribute : Attribute
	{
		public ParseFieldNameAttribute(string fieldName) { FieldName = fieldName; }
		public string FieldName { get; private set; }
	}
}
