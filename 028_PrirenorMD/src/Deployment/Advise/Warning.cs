/*
 * Advise whose type is always Warning; the optional name constructor sets the inherited name field
 * and leaves id empty.
 */
namespace Prirenor.MD.Deployment.Advise
{
    public class Warning : AdviseAdapter
    {
        public Warning():base()
        {

        }

        public Warning(string name)
            : base()
        {
            _name = name;
        }

        public override EAdviseType AdviseType
        {
            get { return EAdviseType.Warning; }
        }
    }
}
