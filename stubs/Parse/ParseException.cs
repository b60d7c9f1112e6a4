// Replacement for the Parse SDK: the error a failed query or save faults its task with.
using System;

namespace Parse
{
	public class ParseException : Exception
	{
		public enum ErrorCode
		{
			ObjectNotFound = 101
		}

		public ParseException(ErrorCode code, string message) : base(message) { Code = code; }

		public ErrorCode Code { get; private set; }
	}
}
