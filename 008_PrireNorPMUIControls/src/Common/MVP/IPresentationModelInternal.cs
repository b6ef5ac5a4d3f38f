/*
 * Links an internal presentation model to its public model class through a settable property.
 */
using PrireNor.Commons.MVP;
namespace PrireNor.PM.UI.Controls.Common.MVP
{
    public interface IPresentationModelInternal<TPresentationModelPublicClass>
        where TPresentationModelPublicClass : class, IPresentationModel
    {
        TPresentationModelPublicClass PublicModel { get; set; }
    }
}
