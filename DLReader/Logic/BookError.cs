/*
 * Holds an engine error code, a severity and a read-only list of text parameters, built empty,
 * from a space-separated string, or by copying an engine error.
 */
#region

using System.Collections.Generic;
using Dalrifen.BookEngine;

#endregion

namespace DLReader.Logic
{
	public class BookError
	{
		private readonly Errors code;
		private readonly ErrorSeverity severity;
		private readonly List<string> parameters = new List<string>();

		public BookError()
		{
			code = Errors.NO_ERRORS;
			severity = ErrorSeverity.Silence;
		}

		/// <summary>
		/// Splits on single spaces: "C:\My Books\a.acsm" gives two parameters, and an empty string
		/// gives one empty parameter.
		/// </summary>
		public BookError(Errors code, ErrorSeverity errorSeverity, string errorParams)
		{
			this.code = code;
			severity = errorSeverity;
			string[] paramStrings = errorParams.Split(' ');

			foreach (var parameter in paramStrings)
				parameters.Add(parameter);
		}

		public BookError(Dalrifen.BookEngine.BookError err)
		{
			code = err.Code;
			severity = err.ErrorSeverity;
			for (uint i = 0; i < err.getParametersCount(); i++)
			{
				parameters.Add(err.getParameterItem(i));
			}
		}

		public Errors Code
		{
			get { return code; }
		}

		public ErrorSeverity Severity
		{
			get { return severity; }
		}

		public IList<string> Parameters
		{
			get { return parameters.AsReadOnly(); }
		}
	}
}
