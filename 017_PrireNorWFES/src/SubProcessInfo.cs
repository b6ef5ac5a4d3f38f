/*
 * Holds a read-only snapshot of a subprocess case, set once in the constructor and exposed through
 * getters.
 */
using PrireNor.Defs;
using PrireNor.Authentication;
using PrireNor.Log;

namespace PrireNor.WFES
{
	/// <summary>
	/// Store minimum information about a SubProcess
	/// </summary>
	public class SubProcessInfo
	{
		private int _idCase;
		private string _radNumber;
		private bool _caseClosed;
		private EProcessState _idCaseState;
		private int _idParentCase;
		private CCredential _credential;
		/// <summary>
		/// Not exposed directly; used with the credential to look up the exact process definition.
		/// </summary>
		private int _idWorkflow;

		/// <summary>
		/// The argument order differs from the field order: idWorkflow comes fourth, before the
		/// case state.
		/// </summary>
		public SubProcessInfo(
			int idCase,
			string radNumber,
			bool caseClosed,
			int idWorkflow,
			EProcessState idCaseState,
			int idParentCase,
			CCredential credential)
		{
			_idCase = idCase;
			_radNumber = radNumber;
			_caseClosed = caseClosed;
			_idCaseState = idCaseState;
			_idWorkflow = idWorkflow;
			_idParentCase = idParentCase;

			_credential = credential;
		}

		public int IdCase
		{
			get { return _idCase; }
		}

		public string RadNumber
		{
			get { return _radNumber; }
		}

		public bool CaseClosed
		{
			get { return _caseClosed; }
		}

		public EProcessState IdCaseState
		{
			get { return _idCaseState; }
		}

		public int IdParentCase
		{
			get { return _idParentCase; }
		}

		/// <summary>
		/// Not cached: each read calls GetExactProcessDefinition again with the stored credential
		/// and workflow id.
		/// </summary>
		public CProcessDefinition ProcessDefinition
		{
			get
			{
				return CProcessDefinitionManager.GetExactProcessDefinition(_credential, _idWorkflow);
			}
		}
	}
}
