/*
 * Serializable value object for entity actions, carrying an entity id, a surrogate key, a scope id
 * and an action. Fields the builder skips stay at zero, so a zero surrogate key or scope id can
 * mean that the value was not supplied.
 */
using System;
using System.Web;

namespace PrireNor.Render.JQuery.Model.Response {
    [Serializable]
    public class ProcessEntityResponseVO {
        private int _idEntity;
        private int _idSurrogateKeyValue;
        private long _idScope;
        private Actions _action;

        public int IdEntity {
            get { return _idEntity; }
            set { _idEntity = value; }
        }

        public int IdSurrogateKeyValue {
            get { return _idSurrogateKeyValue; }
            set { _idSurrogateKeyValue = value; }
        }

        public long IdScope {
            get { return _idScope; }
            set { _idScope = value; }
        }

        public Actions Action {
            get { return _action; }
            set { _action = value; }
        }
    }
}
