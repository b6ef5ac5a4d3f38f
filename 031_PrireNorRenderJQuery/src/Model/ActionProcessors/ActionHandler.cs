using System.Diagnostics.CodeAnalysis;
using PrireNor.Render.JQuery.Facade;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Trace;

namespace PrireNor.Render.JQuery.Model.ActionProcessors {
	/// <summary>
	/// Chain of responsability pattern implementation
	/// </summary>
	public abstract class ActionHandler : IActionHandler {
		/// <summary>
		/// Null means this is the last handler in the chain.
		/// </summary>
		private IActionHandler _nextAction = null;
		private IScopeFacade _scopeFacade = null;

		/// <summary>
		/// Processes the action depending on each implemented type of request.
		/// </summary>
		/// <param name="requestInfo">Request information.</param>
		protected abstract RequestInfo ProcessAction(RequestInfo requestInfo);

		/// <summary>
		/// Property NextAction
		/// </summary>
		internal IActionHandler NextAction {
			get { return _nextAction; }
			set { _nextAction = value; }
		}

		/// <summary>
		/// Property ScopeFacade
		/// </summary>
		internal IScopeFacade ScopeFacade {
			get {
				// Created lazily on first use and then reused for the life of this handler; there
				// is no locking, so concurrent first calls may each create one.
				if (_scopeFacade == null) {
					_scopeFacade = new ScopeFacade();
				}

				return _scopeFacade;
			}
		}

		/// <summary>
		/// Handles the request in the current layer (ActionHandler) and then passes it
		/// on to the next one in line, if any.
		/// </summary>
		/// <param name="requestInfo">Request information.</param>
		public RequestInfo HandleRequest(RequestInfo requestInfo) {

			// This handler always runs before the next one, and each handler receives the request
			// returned by the previous one.
			requestInfo = ProcessAction(requestInfo);

			// Continue down the chain for further processing
			if (_nextAction != null) {
				// The next handler's result replaces the request, so a later handler can return a
				// different RequestInfo instance.
				requestInfo = _nextAction.HandleRequest(requestInfo);
			}

			return requestInfo;
		}
	}
}
