/*
 * Supplies the map from EGenerateFormType to the IGenerateForms implementation used for it,
 * registered for IGenerateFormFactory by the attribute below. Three keys are bound: Entity,
 * AdminUser and UserPreferences.
 */
using Prirenor.Injection.MapFactory;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapKeys;

namespace Prirenor.MD.Services.Forms.AutoGenerate
{
    [DefaultMapProviderKeyTypeMappingDefinition(KeyType = typeof (EGenerateFormType),
                    BaseType = typeof(IGenerateForms),
                    MapProviderType = typeof (IGenerateFormFactory))]
    class MappingGenerateFormFactory : IKeyTypeMapping<EGenerateFormType, IGenerateForms>
    {
        /// <summary>
        /// A new map is built on each call.
        /// </summary>
        public KeyTypeMap<EGenerateFormType, IGenerateForms> GetKeyTypeMapping()
        {
            var map = new KeyTypeMap<EGenerateFormType, IGenerateForms>();
            map.Add<GenerateEntityForm>(EGenerateFormType.Entity, Bind.To<GenerateEntityForm>());
            map.Add<GenerateUserAdminForm>(EGenerateFormType.AdminUser, Bind.To<GenerateUserAdminForm>());
            map.Add<GenerateUserPreferencesForm>(EGenerateFormType.UserPreferences, Bind.To<GenerateUserPreferencesForm>());
            return map;
        }
    }
}
