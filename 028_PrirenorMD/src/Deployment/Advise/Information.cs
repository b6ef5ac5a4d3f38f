/*
 * Advise whose type is always Information; its only constructor leaves the name null.
 */
namespace Prirenor.MD.Deployment.Advise
{
    public class Information : AdviseAdapter
    {
        public Information():base()
        {

        }

        public override EAdviseType AdviseType
        {
            get { return EAdviseType.Information; }
        }
    }
}
