/*
 * Base for commands whose arguments derive from DiagramEventArgs. It keeps the arguments given at
 * construction, returns them through CommandArgs and disposes them after the base class.
 */
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.EventArgs;

namespace PrireNor.PM.BusinessLogic.Command
{
    public abstract class DiagramCommand<T> : BaseCommand<T> where T : DiagramEventArgs
    {
        private T _commandArgs;

        protected DiagramCommand(T commandArgs, DiagramModel model, ElementManager elementManager) :
            base(model, elementManager) 
        {
            _commandArgs = commandArgs;
        }

        public override T CommandArgs
        {
            get
            {
                return _commandArgs;
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // Clearing the field makes a repeated Dispose leave the arguments alone.
            if (disposing && (null != _commandArgs))
            {
                _commandArgs.Dispose();
                _commandArgs = null;                
            }
        }
    }
}
