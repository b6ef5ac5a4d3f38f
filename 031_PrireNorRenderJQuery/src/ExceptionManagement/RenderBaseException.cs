/*
 * Exceptions for the renderer. BaseException sits on ApplicationException and offers message and
 * inner-exception constructors; the argument and form-metadata errors build on it. Beside these
 * are a control-not-found error, a case-state error that carries a nullable case id and a cause,
 * and RenderException. RenderException tags its error with BPM_Render_Error when it is given a
 * message or an inner exception. It names the failing render by an integer id or a Guid and picks
 * between the two when it formats its text.
 */
using System;
using System.Web;

using PrireNor.Defs;

namespace PrireNor.Render.JQuery.ExceptionManagement
{
	public class BaseException : ApplicationException
	{
		public BaseException(string message) : base(message)
		{
		}

		public BaseException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Passes an empty message, so only the wrapped exception carries the detail.
		/// </summary>
		public BaseException(Exception innerException)
			: base(string.Empty, innerException)
		{
		}
	}

	/// <summary>
	/// Records only the name of the missing control and hands no message to the base class.
	/// </summary>
	public class ControlNotFoundException : BaseApplicationException
	{
		private string _controlName;
		public ControlNotFoundException(string controlName)
		{
			_controlName = controlName;
		}

		public string ControlName { get { return _controlName; } }
	}



	internal class IllegalArgumentException : BaseException
	{
		public IllegalArgumentException(string message) : base(message)
		{
		}
	}


	public class InvalidCaseStateException : ApplicationException
	{
		public enum CAUSES
		{
			///<summary>
			///The case is closed
			///</summary>
			CASE_CLOSED,
			///<summary>
			///The workitem is closed
			///</summary>
			WORKITEM_CLOSED,
			///<summary>
			///The case is suspended
			///</summary>
			CASE_SUSPENDED,
			///<summary>
			///The workitem is aborted
			///</summary>
			WORKITEM_ABORTED

		}
		/// <summary>
		/// Nullable, so the exception can be raised when no case id is known.
		/// </summary>
		private int? _idCase;

		private CAUSES _cause;
		public InvalidCaseStateException(int? idCase, CAUSES cause)
		{
			_idCase = idCase;
			_cause = cause;
		}
		public int? IdCase
		{
			get
			{
				return _idCase;
			}
		}
		public CAUSES StateCause
		{
			get
			{
				return _cause;
			}

		}
	}

	internal class InvalidFormMetadata : BaseException
	{
		public InvalidFormMetadata(string message)
			: base(message)
		{
		}

		public InvalidFormMetadata(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	public class RenderException : BaseApplicationException
	{
		#region Variables
		private const string ErrorExceptionFormat = "The render {0} generated an error. Exception: {1}";
		/// <summary>
		/// Each constructor sets at most one of the two identifiers and leaves the other at its
		/// default. Message chooses between them by whether the id is positive.
		/// </summary>
		private int _idRender;
		private Guid _guidRender;
		#endregion
		#region Methods
		public RenderException(string message)
			: base(ENumberError.BPM_Render_Error, message)
		{
		}
		/// <summary>
		/// The id-only and Guid-only constructors call the parameterless base constructor, so they
		/// supply no error number and no message.
		/// </summary>
		public RenderException(int idRender)
		{
			_idRender = idRender;
		}
		public RenderException(Guid guidRender)
		{
			_guidRender = guidRender;
		}
		public RenderException(int idRender, string message)
			: base(ENumberError.BPM_Render_Error, message)
		{
			_idRender = idRender;
		}
		public RenderException(Guid guidRender, string message)
			: base(ENumberError.BPM_Render_Error, message)
		{
			_guidRender = guidRender;
		}
		public RenderException(int idRender, string message, Exception ex)
			: base(ENumberError.BPM_Render_Error, message, ex)
		{
			_idRender = idRender;
		}
		public RenderException(Guid guidRender, string message, Exception ex)
			: base(ENumberError.BPM_Render_Error, message, ex)
		{
			_guidRender = guidRender;
		}
		public RenderException(int idRender, Exception ex)
			: base(ENumberError.BPM_Render_Error, "", ex)
		{
			_idRender = idRender;
		}
		public RenderException(Guid guidRender, Exception ex)
			: base(ENumberError.BPM_Render_Error, "", ex)
		{
			_guidRender = guidRender;
		}
		#endregion

		#region Properties
		public override string Message
		{
			get
			{
				// A positive id wins; otherwise the Guid is shown. For example, id 12 with base
				// message "timeout" gives "The render 12 generated an error. Exception: timeout",
				// while an id of 0 or below falls back to the Guid.
				if (_idRender > 0)
				{
					return string.Format(ErrorExceptionFormat, _idRender, base.Message);
				}
				else{
					return string.Format(ErrorExceptionFormat, _guidRender, base.Message);
				}
			}
		}
		#endregion

		/// <summary>
		/// Returns the same text as Message, so the string holds neither the stack trace nor the
		/// inner exception.
		/// </summary>
		public override string ToString()
		{
			if (_idRender > 0)
			{
				return string.Format(ErrorExceptionFormat, _idRender, base.Message);
			}
			else
			{
				return string.Format(ErrorExceptionFormat, _guidRender, base.Message);
			}
		}
	}
}
