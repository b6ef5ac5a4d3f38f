using Prirenor.Injection.MapFactory;

namespace Prirenor.MD.Services.Forms.AutoGenerate
{
    /// <summary>
    /// Gives the form builder of each form kind, as mapped by MappingGenerateFormFactory.
    /// </summary>
    internal interface IGenerateFormFactory : MapObjectProvider<EGenerateFormType, IGenerateForms>
    {
    }
}
