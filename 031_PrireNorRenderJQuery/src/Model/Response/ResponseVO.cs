/*
 * Serializable base for action responses, holding the request action and an internal response
 * context value object. ValidationResponseVO extends it, and ValidationResponseBuilder fills both.
 */
using System;

namespace PrireNor.Render.JQuery.Model.Response {
    [Serializable]
    public class ResponseVO {
        private Actions _action;
        private ResponseContextVO responseContextVO;

        internal ResponseContextVO ResponseContextVO { 
            get 
            {
                return responseContextVO;    
            }
            set 
            { 
                responseContextVO = value;
            }
        }

        public Actions Action {
            get { return _action; }
            set { _action = value; }
        }
    }
}
