using BriroVan.Engine.Data;
using System;

namespace BriroVan.Engine
{
	/// <summary>
	/// BriroVan Engine exception.
	/// </summary>
	[Serializable]
	public sealed class ZENVIVIAException : Exception
	{
		private Exception _exception;
		private DataCollectionErrors _error;
		private string _message;

		internal ZENVIVIAException() { }

		internal ZENVIVIAException(DataCollectionErrors code, string message)
		{
			_message = message;
			_error = code;
		}

		internal ZENVIVIAException(Exception exception, DataCollectionErrors code, string message)
		{
			// The wrapped failure is kept only in this field and is not passed to the base
			// constructor, so InnerException stays null.
			_exception = exception;
			_message = message;
			_error = code;
		}

		/// <summary>
		/// A message that describes the current exception.
		/// </summary>
		public override string Message => _message;

		/// <summary>
		/// The <see cref="DataCollectionErrors"/> code for this type of exception.
		/// </summary>
		public DataCollectionErrors ErrorCode
		{
			get { return _error; }
			internal set { _error = value; }
		}

		/// <summary>
		/// Creates and returns string representation of the current BriroVan exception, 
		/// which includes a message, the error code, and the inner exception's stack trace when there is one, otherwise the current exception's stack trace.
		/// </summary>
		/// <returns>A string representation of the current BriroVan exception.</returns>
		public override string ToString()
		{
			// Without a wrapped failure, this exception's own StackTrace is used, which is null
			// and adds nothing until it has been thrown.
			if (_exception == null)
				return string.Format("ZENVIVIAException ({0}) - {1}" + Environment.NewLine, (int)ErrorCode, Message) + StackTrace;

			// With a wrapped failure, only its stack trace is appended, not this exception's own.
			return string.Format("ZENVIVIAException ({0}) - {1}" + Environment.NewLine, (int)ErrorCode, Message) + _exception.StackTrace;
		}
	}
}
