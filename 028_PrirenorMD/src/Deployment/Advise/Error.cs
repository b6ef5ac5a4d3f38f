/*
 * Advise whose type is always Error; the name constructor writes the inherited name field
 * directly.
 */
namespace Prirenor.MD.Deployment.Advise
{
    public class Error : AdviseAdapter
    {
        public Error():base()
        {
        }

        public Error(string name)
            : base()
        {
            _name = name;
        }

        public override EAdviseType AdviseType
        {
            get { return EAdviseType.Error; }
        }
    }
}
