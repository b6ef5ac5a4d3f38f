using PrireNor.Render.Controls;
using PrireNor.Render.Model;

namespace PrireNor.Render.View
{
    /// <summary>
    /// Drives one request through the model facade: it builds the request from the action, then
    /// stores the response.
    /// </summary>
    public class Model
    {
        #region Fields 
        /// <summary>
        /// Case id
        /// </summary>
        private int _idCase;
        private long _idWorkitem;
        private ResponseInfo _responseInfo;
        private Actions _action;
        private RequestInfo _requestInfo;
        System.Collections.ArrayList m_requestData;    

        #endregion

        #region Properties
        /// <summary>
        /// Gets the response.
        /// </summary>
        /// <value>The response.</value>
        public ResponseInfo Response
        {
            get { return _responseInfo; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Processes the request.
        /// </summary>
        /// <returns></returns>
        public ResponseInfo ProcessRequest()
        {

            ModelFacade modelFacade = new ModelFacade();

            // Must run before the facade call, because it creates the request object that the call
            // sends.
            this.PreProcessRequest();

            //Create request
            _responseInfo = modelFacade.ProcessRequest(m_requestData, _requestInfo);
            
            this.PosProcessRequest();

            return _responseInfo;
        }
        
        /// <summary>
        /// Pos Process Request
        /// </summary>
        private void PosProcessRequest()
        {
            // Nothing to do here for now...
        }

        /// <summary>
        /// Pre Process Request
        /// </summary>
        private void PreProcessRequest()
        {
            // Setup request according to the specified action...
            if (_action == Actions.LOADTASK)
            {
                
                // A new request is built on every call, so nothing from an earlier call carries
                // over.
                _requestInfo = new RequestInfo();
                _requestInfo.IdCase = this._idCase;
                _requestInfo.IdWorkitem = _idWorkitem;
            }
            else
            {
                // Only loading a task is supported. Any other action throws before the facade is
                // reached, leaving the previous response in place.
                throw new System.NotSupportedException();
            }

        }

        #endregion
    }
}
