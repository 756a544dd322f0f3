// Stand-in for the platform: the result type that every rule and business object returns.
using System;

namespace Welririx.Core
{
	/// <summary>
	/// How bad a failed result is; Success and NoDataFound results carry None.
	/// </summary>
	public enum ResultSeverity
	{
		None,
		Validation,
		Error,
		Severe
	}

	/// <summary>
	/// Outcome of a call: a code, a severity, a message and the exception behind it.
	/// NoDataFound is a success that found nothing.
	/// </summary>
	public class Result
	{
		public static readonly Result Success = new Result(0, ResultSeverity.None, null);
		public static readonly Result NoDataFound = new Result(0, ResultSeverity.None, "No data found.", null, true);

		public Result(long code, ResultSeverity severity, string message) : this(code, severity, message, null, false) {}

		public Result(long code, ResultSeverity severity, string message, Exception exception) : this(code, severity, message, exception, false) {}

		private Result(long code, ResultSeverity severity, string message, Exception exception, bool noDataFound)
		{
			Code = code;
			Severity = severity;
			Message = message;
			Exception = exception;
			IsNoDataFound = noDataFound;
		}

		public long Code { get; private set; }
		public ResultSeverity Severity { get; private set; }
		public string Message { get; private set; }
		public Exception Exception { get; private set; }
		public bool IsNoDataFound { get; private set; }
		public bool IsSuccess { get { return Severity == ResultSeverity.None; } }
		public bool HasFailed { get { return !IsSuccess; } }

		/// <summary>
		/// Keeps the worse of the two results; the NoDataFound flag of either is kept.
		/// </summary>
		public static Result operator +(Result a, Result b)
		{
			if (a == null) return b;
			if (b == null) return a;
			Result worse = b.Severity > a.Severity ? b : a;
			return new Result(worse.Code, worse.Severity, worse.Message, worse.Exception, a.IsNoDataFound || b.IsNoDataFound);
		}

		public override string ToString()
		{
			return Exception == null || Exception.Message == Message ? Message : Message + " " + Exception.Message;
		}
	}
}
