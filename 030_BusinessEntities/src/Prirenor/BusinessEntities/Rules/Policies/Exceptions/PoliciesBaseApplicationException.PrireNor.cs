using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Collections.Specialized;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Resources;
using System.Net.Mail;
using System.Web;

namespace PrireNor.BusinessEntities.Rules.Policies.Exceptions
{
    /// <summary>
    /// Base class for all exceptions
    /// </summary>
    [Serializable()]
    public class PoliciesBaseApplicationException : ApplicationException
    {
        #region Enums
        /// <summary>
        /// Defines error numbers
        /// </summary>
        public enum ENumberError : int
        {
            #region 118 - 199
            ///<summary>
            /// The given policy id does not exist in prirenor	
            ///</summary>
            e118 = 118,		
 
            ///<summary>
            /// The given policy name does not exist in prirenor	
            ///</summary>
            e119 = 119,		
 
            ///<summary>
            /// The version number does not belong to the given policy id	
            ///</summary>
            e120 = 120,		
 
            ///<summary>
            /// The policy version does not belong to the given policy id	
            ///</summary>
            e121 = 121,		
 
            ///<summary>
            /// The data does not exist in Prirenor	
            ///</summary>
            e122 = 122,		
 
            ///<summary>
            /// The data can not be a main data	
            ///</summary>
            e123 = 123,		
 
            ///<summary>
            /// The data must be a main data	
            ///</summary>
            e124 = 124,		
 
            ///<summary>
            /// The parameter idEntitySource should be greater than zero and must exist in prirenor	
            ///</summary>
            e125 = 125,		
 
            ///<summary>
            /// The parameter idDataSource should be greater than zero and must exist in prirenor	
            ///</summary>
            e126 = 126,		
 
            ///<summary>
            /// The parameter idRelatedEntity should be greater than zero and must exist in prirenor	
            ///</summary>
            e127 = 127,		
 
            ///<summary>
            /// The parameter idDestRelatedEntity should be greater than zero	
            ///</summary>
            e128 = 128,		
 
            ///<summary>
            /// To change the data definition, this identifier must be greater than zero.	
            ///</summary>
            e129 = 129,		
 
            ///<summary>
            /// The data does not belong to the policy	
            ///</summary>
            e130 = 130,		
 
            ///<summary>
            /// There are conditions with this data, to remove it first remove the conditions.
            /// The data does not exist in the policy.	
            ///</summary>
            e131 = 131,		
 
            ///<summary>
            /// The idEntity does not exist into the policy	
            ///</summary>
            e132 = 132,		
 
            ///<summary>
            /// The idRelatedEntity does not exist in the policy	
            ///</summary>
            e133 = 133,		
 
            ///<summary>
            /// The source condition does not exist	
            ///</summary>
            e134 = 134,		
 
            ///<summary>
            /// There are conditions and actions that reference to this data condition, to remove it first remove its references.
            /// The condition does not exist in the policy.	
            ///</summary>
            e135 = 135,		
 
            ///<summary>
            /// The destination condition does not exist	
            ///</summary>
            e136 = 136,		
 
            ///<summary>
            /// The idRelatedEntity does not exist in the policy	
            ///</summary>
            e137 = 137,		
 
            ///<summary>
            /// The parameter idRelEnt should be greater than zero and must exist in prirenor	
            ///</summary>
            e138 = 138,		
 
            ///<summary>
            /// The message is not valid	
            ///</summary>
            e139 = 139,		
 
            ///<summary>
            /// The data does not exist in the restriction	
            ///</summary>
            e176 = 176,		
 
            ///<summary>
            /// The destination data restriction does not exist	
            ///</summary>
            e177 = 177,		
 
            ///<summary>
            /// The parameter restriction value should not be null	
            ///</summary>
            e178 = 178,		
 
            ///<summary>
            /// None of the selected actions in an exclussion have the same entity relationship name	
            ///</summary>
            e179 = 179,		
 
            ///<summary>
            /// The condition is already used to do an exclussion by an other action	
            ///</summary>
            e180 = 180,		
 
            ///<summary>
            /// The selected action is already used in an exclussion	
            ///</summary>
            e181 = 181,		
 
            ///<summary>
            /// Definition of the data to use in the restrictions does not exist	
            ///</summary>
            e182 = 182,		
 
            ///<summary>
            /// The data is not mapped	
            ///</summary>
            e183 = 183,		
 
            ///<summary>
            /// The Ids does not exist	
            ///</summary>
            e184 = 184,		
 
            ///<summary>
            /// The is does not exist	
            ///</summary>
            e185 = 185,		
 
            ///<summary>
            /// The Id does not exist	
            ///</summary>
            e186 = 186,		
 
            ///<summary>
            /// It doesnt have store procedure	
            ///</summary>
            e187 = 187,		
 
            ///<summary>
            /// The given policy Id does not exist in Prirenor	
            ///</summary>
            e188 = 188,		
 
            ///<summary>
            /// The given policy name does not exist in Prirenor	
            ///</summary>
            e189 = 189,		
 
            ///<summary>
            /// The given action name does not exist in Prirenor	
            ///</summary>
            e190 = 190,		
 
            ///<summary>
            /// Destination Id is not valid	
            ///</summary>
            e191 = 191,		
 
            ///<summary>
            /// The data and the definition of the node give can not be null	
            ///</summary>
            e192 = 192,		
 
            ///<summary>
            /// The data does not belong to the policy	
            ///</summary>
            e193 = 193,		
 
            ///<summary>
            /// The condition can not be deleted, because they have action restriction reference to this condition, to delete it 
            ///first remove the action restriction reference to this condition.	
            ///</summary>
            e194 = 194,		
 
            ///<summary>
            /// The source data or destiny data are null	
            ///</summary>
            e195 = 195,		
 
            ///<summary>
            /// The source data restriction or the destination data are null	
            ///</summary>
            e196 = 196,		
 
            ///<summary>
            /// LastConditionIdPerGroup is empty	
            ///</summary>
            e197 = 197,		
 
            ///<summary>
            /// The condition doesn't belong to the policy	
            ///</summary>
            e198 = 198,		
 
            ///<summary>
            /// Name of the new version already  exist in Prirenor	
            ///</summary>
            e199 = 199,		
            #endregion
            #region 200 - 299
            ///<summary>
            /// Required attribute value defaultValue doesn't exist	
            ///</summary>
            e200 = 200,		
 
            ///<summary>
            /// The entity source does not exist in the policy.	
            ///</summary>
            e201 = 201,		
 
            ///<summary>
            /// The destination entity does not exist in the policy	
            ///</summary>
            e202 = 202,		
 
            ///<summary>
            /// The entities must be different, one of them must be a main entity and the other a member entity.	
            ///</summary>
            e203 = 203,		
 
            ///<summary>
            /// The destination entity does not allow to add new entities because the relationship type is one to one or the destination entity has already got an entity child.	
            ///</summary>
            e204 = 204,		
 
            ///<summary>
            /// The parameter mode should be 1 or 2.	
            ///</summary>
            e205 = 205,		
 
            ///<summary>
            /// The id entity does not exist in the policy.	
            ///</summary>
            e206 = 206,		
 
            ///<summary>
            /// The idDataSource must have allow Read;idConditions are empty	
            ///</summary>
            e207 = 207,		
 
            ///<summary>
            /// One of the parameters: idConnector, idConnectorSetting, idConnectorUser, idDataSource just can have one valid data ? 0	
            ///</summary>
            e208 = 208,		
 
            ///<summary>
            /// An animation should belong to an existing policy version	
            ///</summary>
            e209 = 209,		
            #endregion
            #region 300 - 399
            ///<summary>
            /// A business unit must exist to add users	
            ///</summary>
            e300 = 300,		
 
            ///<summary>
            /// The user already exist in this business unit	
            ///</summary>
            e301 = 301,		
 
            ///<summary>
            /// The organizational model to lauch the business policy was not found	
            ///</summary>
            e302 = 302,		
 
            ///<summary>
            /// User is required	
            ///</summary>
            e303 = 303,		
 
            ///<summary>
            /// A business unit must exist	
            ///</summary>
            e304 = 304,		
 
            ///<summary>
            /// The business unit does not exist in prirenor	
            ///</summary>
            e305 = 305,		
 
            ///<summary>
            /// The business unit does not exist	
            ///</summary>
            e306 = 306,		
 
            /// <summary>
            /// This member has no description of its own. Its numeric value is fixed at 307, and
            /// any stored or logged code depends on it, so keep the value even if the name changes.
            /// </summary>
            e307 = 307,

            ///<summary>
            /// The specified restriction has not been found in the policy version specified	
            ///</summary>
            e308 = 308,		
 
            ///<summary>
            /// The specified restriction node has not been found in the policy version specified	
            ///</summary>
            e309 = 309,		
 
            ///<summary>
            /// The destination entity restriction does not exist	
            ///</summary>
            e310 = 310,		
 
            ///<summary>
            /// The restriction does not exist	
            ///</summary>
            e311 = 311,		
 
            ///<summary>
            /// The destination condition restriction does not exist	
            ///</summary>
            e312 = 312,		
 
            ///<summary>
            /// The parameter idEntityActivity should be greater than zero and must exist in prirenor	
            ///</summary>
            e313 = 313,		
 
            ///<summary>
            /// The activity does not exist	
            ///</summary>
            e314 = 314,		
 
            ///<summary>
            /// The animation does not exist	
            ///</summary>
            e315 = 315,		
 
            ///<summary>
            /// This policy entity already getting a child entity	
            ///</summary>
            e316 = 316,		
 
            ///<summary>
            /// Can not remove this entity because it is used by the policy	
            ///</summary>
            e317 = 317,		
 
            ///<summary>
            /// The data does not exist in the action restriction arguments.	
            ///</summary>
            e318 = 318,		
 
            ///<summary>
            /// Source data restriction is not specified.	
            ///</summary>
            e319 = 319,		
 
            ///<summary>
            /// Name if the animation to copy already exists in prirenor	
            ///</summary>
            e320 = 320,		
 
            ///<summary>
            /// The version doesn't have any policies,rules or animations to copy	
            ///</summary>
            e321 = 321,		
 
            ///<summary>
            /// The animation name it is empty	
            ///</summary>
            e322 = 322,		
 
            ///<summary>
            /// The animation name already exists	
            ///</summary>
            e323 = 323,		
 
            ///<summary>
            /// The data does not exist in the policy.	
            ///</summary>
            e324 = 324,		
 
            ///<summary>
            /// The parameter idDestRelatedEntity or the parameter idRelatedEntity should be greater than zero.	
            ///</summary>
            e325 = 325,		
 
            ///<summary>
            /// The NewPolicyId should be greater than zero	
            ///</summary>
            e326 = 326,		
 
            ///<summary>
            /// The destination entity does not exist in the animation.	
            ///</summary>
            e327 = 327,		
 
            ///<summary>
            /// The activity does not exist in the animation.	
            ///</summary>
            e328 = 328,		
 
            ///<summary>
            /// The idActivity should be greater or equal than zero.	
            ///</summary>
            e329 = 329,		
 
            ///<summary>
            /// The source entity does not exist in the policy	
            ///</summary>
            e330 = 330,		
 
            ///<summary>
            /// Restriction Data does not belongs to Restriction	
            ///</summary>
            e331 = 331,		
 
            ///<summary>
            /// Restriction Data can not  be null	
            ///</summary>
            e332 = 332,		
 
            ///<summary>
            /// DestinationCondition can not  be null	
            ///</summary>
            e333 = 333,		
 
            ///<summary>
            /// SourceCondition can not  be null	
            ///</summary>
            e334 = 334,		
 
            ///<summary>
            /// Policy Version Number can not  be less than zero	
            ///</summary>
            e335 = 335,		
 
            ///<summary>
            /// idDataMappingEntity must must be greater than zero to change the mapping definition.	
            ///</summary>
            e336 = 336,		
 
            ///<summary>
            /// idDataManagment must must be greater than zero to change the mapping definition.	
            ///</summary>
            e337 = 337,		
 
            ///<summary>
            /// idDataMappingEntity does not exist.	
            ///</summary>
            e338 = 338,		
 
            ///<summary>
            /// idDataMappingDataManagement does not exist.	
            ///</summary>
            e339 = 339,		
 
            ///<summary>
            /// Restriction does not exist.	
            ///</summary>
            e340 = 340,		
 
            ///<summary>
            /// RestrictionData does not exist.
            /// The destination restriction data does not exist	
            ///</summary>
            e341 = 341,		
 
            ///<summary>
            /// The source action of DataMapping does not exist.	
            ///</summary>
            e342 = 342,		
 
            ///<summary>
            /// The destination action of DataMapping does not exist.	
            ///</summary>
            e343 = 343,		
 
            ///<summary>
            /// The source condition of DataMapping does not exist.	
            ///</summary>
            e344 = 344,		
 
            ///<summary>
            /// The destination condition of DataMapping does not exist.	
            ///</summary>
            e345 = 345,		
 
            ///<summary>
            /// PolicyVO cannot be null	
            ///</summary>
            e346 = 346,		
 
            ///<summary>
            /// PolicyCommonVO cannot be null	
            ///</summary>
            e347 = 347,		
 
            ///<summary>
            /// PolicyContextVO cannot be null.	
            ///</summary>
            e348 = 348,		
 
            ///<summary>
            /// The action restriction does not contain data.	
            ///</summary>
            e349 = 349,		
 
            ///<summary>
            /// The source data restriction does not exist.	
            ///</summary>
            e350 = 350,		
 
            ///<summary>
            /// The destination action does not exist.	
            ///</summary>
            e351 = 351,		
 
            ///<summary>
            /// The source action does not exist.	
            ///</summary>
            e352 = 352,		
 
            ///<summary>
            /// DataManagementMapping must exist.	
            ///</summary>
            e353 = 353,		
 
            ///<summary>
            /// RestrictionData cannot be null.	
            ///</summary>
            e354 = 354,		
 
            ///<summary>
            /// DataMappingData must exist.	
            ///</summary>
            e355 = 355,		
 
            ///<summary>
            /// DataMappingCoditions must exist.	
            ///</summary>
            e356 = 356,		
 
            ///<summary>
            /// The destination data does not exist.	
            ///</summary>
            e357 = 357,		
 
            ///<summary>
            /// The source data does not exist.	
            ///</summary>
            e358 = 358,		
 
            ///<summary>
            /// The idEntity should not be null	
            ///</summary>
            e359 = 359,		
 
            ///<summary>
            /// The destination data should not be null	
            ///</summary>
            e360 = 360,		
 
            ///<summary>
            /// The source data should not be null	
            ///</summary>
            e361 = 361,		
 
            ///<summary>
            /// The idEntity should be greater than zero	
            ///</summary>
            e362 = 362,		
 
            ///<summary>
            /// destination data should be greater than zero	
            ///</summary>
            e363 = 363,		
 
            ///<summary>
            /// source data should be greater than zero	
            ///</summary>
            e364 = 364,		
 
            ///<summary>
            /// policyId cannot  be less than zero	
            ///</summary>
            e365 = 365,		
 
            ///<summary>
            /// The actions not belong to the animation.	
            ///</summary>
            e366 = 366,		
 
            ///<summary>
            /// The destination action does not exist in the animation.	
            ///</summary>
            e367 = 367,		
 
            ///<summary>
            /// There are business rules that reference this policy.	
            ///</summary>
            e368 = 368,		
 
            ///<summary>
            /// The Id of the action restriction given does not exist in prirenor.	
            ///</summary>
            e369 = 369,		
 
            ///<summary>
            /// idRelatedEntity should be greater than zero.	
            ///</summary>
            e370 = 370,		
 
            ///<summary>
            /// idRelatedEntity must exist in the descriptor for policies.	
            ///</summary>
            e371 = 371,		
 
            ///<summary>
            /// idEntity must exist in the descriptor for policies.	
            ///</summary>
            e372 = 372,		
 
            ///<summary>
            /// The relationship can not be removed because it is a main relationship.	
            ///</summary>
            e373 = 373,		
 
            ///<summary>
            /// The data condition does not exist.	
            ///</summary>
            e374 = 374,		
 
            ///<summary>
            /// The Entity should be null to set a parameter value like constant.	
            ///</summary>
            e375 = 375,		
 
            ///<summary>
            /// idScopeGroup  must exist and be greater than zero.	
            ///</summary>
            e376 = 376,		
 
            ///<summary>
            /// The data does not have any condition in this group.	
            ///</summary>
            e377 = 377,		
 
            ///<summary>
            /// No data conditions are defined for current group.	
            ///</summary>
            e378 = 378,		
 
            ///<summary>
            /// Data not exists in OPA	
            ///</summary>
            e379 = 379,		
 
            ///<summary>
            /// Name of the animation no specified	
            ///</summary>
            e380 = 380,		
 
            ///<summary>
            /// El parametro Restricciones debe existir y puede estar vacio	
            ///</summary>
            e381 = 381,		
 
            ///<summary>
            /// El parametro AccionesRestringidas debe existir y puede estar vacio	
            ///</summary>
            e382 = 382,		
 
            ///<summary>
            /// El parametro Exclusiones debe existir y puede estar vacio	
            ///</summary>
            e383 = 383,		
 
            ///<summary>
            /// El parametro Data debe existir y puede estar vacio	
            ///</summary>
            e384 = 384,		
 
            ///<summary>
            /// El parametro Conditions debe existir y puede estar vacio	
            ///</summary>
            e385 = 385,		
 
            ///<summary>
            /// El parametro Actions debe existir y puede estar vacio	
            ///</summary>
            e386 = 386,		
 
            ///<summary>
            /// El parametro EntityActivities debe existir y puede estar vacio	
            ///</summary>
            e387 = 387,		
 
            ///<summary>
            /// El parametro Policies debe existir y puede estar vacio	
            ///</summary>
            e388 = 388,		
 
            ///<summary>
            /// El parametro Reference Vocabulary debe existir y puede estar vacio	
            ///</summary>
            e389 = 389,		
 
            ///<summary>
            /// El parametro Selected Variables debe existir y puede estar vacio	
            ///</summary>
            e390 = 390,		
 
            ///<summary>
            /// Parameter objPolicyDescriptor can't be null	
            ///</summary>
            e391 = 391,		
 
            ///<summary>
            /// Parameter iEntityPoliciesServices can't be null	
            ///</summary>
            e392 = 392,		
 
            ///<summary>
            /// The Data given as parameter does not exist.	
            ///</summary>
            e393 = 393,		
 
            ///<summary>
            /// The Value is not correct.	
            ///</summary>
            e394 = 394,		
 
            ///<summary>
            /// El parametro policyVersion.RuleCollection debe existir y puede no contener elementos	
            ///</summary>
            e395 = 395,		
 
            ///<summary>
            /// El parametro policyVersion.RestrictionCollection debe existir y puede no contener elementos	
            ///</summary>
            e396 = 396,		
 
            ///<summary>
            /// El parametro policyVersion.AnimationCollection debe existir y puede no contener elementos	
            ///</summary>
            e397 = 397,		
 
            ///<summary>
            /// El parametro policyVersion.PolicyVocabularyCollection debe existir y puede no contener elementos	
            ///</summary>
            e398 = 398,		
 
            ///<summary>
            /// Only group action restrictions are allowed in a border for this type of business policy	
            ///</summary>
            e400 = 400,		
 
            ///<summary>
            /// Parameter statement should not be null	
            ///</summary>
            e401 = 401,		
 
            ///<summary>
            /// No class found for the given parameters	
            ///</summary>
            e402 = 402,		
 
            ///<summary>
            /// Given condition not supported.	
            ///</summary>
            e403 = 403,		
 
            ///<summary>
            /// The policy Id can not be null.	
            ///</summary>
            e404 = 404,		
 
            ///<summary>
            /// The endsWith method can not be used for the date type.	
            ///</summary>
            e405 = 405,		
 
            ///<summary>
            /// The startsWith method can not be used for the date type.	
            ///</summary>
            e406 = 406,		
 
            ///<summary>
            /// Date can't be parsed.	
            ///</summary>
            e407 = 407,		
 
            ///<summary>
            /// Missing a Start Date or End Date in the action rule.	
            ///</summary>
            e408 = 408,		
 
            ///<summary>
            /// The current date of the server can't be retrieved.  It may be a network problem,  for security the date permission may be enable, etc.	
            ///</summary>
            e409 = 409,		
 
            ///<summary>
            /// This action restriction contains a data range type, only need a 2 condition defined.	
            ///</summary>
            e410 = 410,		
 
            ///<summary>
            /// The start date can not be greater than end date.	
            ///</summary>
            e411 = 411,		
 
            ///<summary>
            /// An animation of the policy is inconsistent: an action restriciton (or condition) not exists (not has correct Id).	
            ///</summary>
            e412 = 412,		
 
            ///<summary>
            /// An animation of the policy is inconsistent: an action not exists (not has correct Id).	
            ///</summary>
            e413 = 413,		
 
            ///<summary>
            /// An animation of the policy is inconsistent: the source action no exists.	
            ///</summary>
            e414 = 414,		
 
            ///<summary>
            /// An animation of the policy is inconsistent: an action restriciton (or condition) not exists.	
            ///</summary>
            e415 = 415,		
 
            ///<summary>
            /// An animation of the policy is inconsistent: the destination action no exists.	
            ///</summary>
            e416 = 416,		
 
            ///<summary>
            /// The dates between reserve is not left for advanced ticket sales.	
            ///</summary>
            e417 = 417,		
 
            ///<summary>
            /// Ok.	
            ///</summary>
            e418 = 418,		
 
            ///<summary>
            /// This policy does not have any connectors associated.	
            ///</summary>
            e419 = 419,		
 
            ///<summary>
            /// Error generating the entity list.	
            ///</summary>
            e420 = 420,		
 
            ///<summary>
            /// Error generating the government zone list.	
            ///</summary>
            e421 = 421,		
 
            ///<summary>
            /// Error generating the main databases.	
            ///</summary>
            e422 = 422,		
 
            ///<summary>
            /// The action restriction does not contain data to set.	
            ///</summary>
            e423 = 423,		
 
            ///<summary>
            /// Action restriction not specified.	
            ///</summary>
            e425 = 425,		
 
            ///<summary>
            /// Source condition not specified.	
            ///</summary>
            e426 = 426,		
 
            ///<summary>
            /// Destination condition not specified.	
            ///</summary>
            e427 = 427,		
 
            ///<summary>
            /// The action restriction is null.	
            ///</summary>
            e428 = 428,		
 
            ///<summary>
            /// The destination action restriction does not exist.	
            ///</summary>
            e429 = 429,		
 
            ///<summary>
            /// The action restriction must exist.	
            ///</summary>
            e430 = 430,		
 
            ///<summary>
            /// The declared variable does not exist in policy version.	
            ///</summary>
            e431 = 431,		
 
            ///<summary>
            /// Impossible to parse events string id's list.	
            ///</summary>
            e432 = 432,		
 
            ///<summary>
            /// For the given policy version.Id animation not found.	
            ///</summary>
            e433 = 433,		
 
            ///<summary>
            /// The entity should belong to the policy or not exist.	
            ///</summary>
            e434 = 434,		
 
            ///<summary>
            /// The action restriction arguments can not be null.	
            ///</summary>
            e435 = 435,		
 
            ///<summary>
            /// The model can not be null.	
            ///</summary>
            e436 = 436,		
 
            ///<summary>
            /// The destination entity id can not be less than 1 for a SetAsAny|NoDefaultText.	
            ///</summary>
            e437 = 437,		
 
            ///<summary>
            /// The entity can not be null for a SetAsAny|NoDefaultText.	
            ///</summary>
            e438 = 438,		
 
            ///<summary>
            /// The ISOManagerCode should be filled	
            ///</summary>
            e439 = 439,		
 
            ///<summary>
            /// An action with id %d does not exist in prirenor	
            ///</summary>
            e440 = 440,		
 
            ///<summary>
            /// An entity with id %d does not exist in prirenor	
            ///</summary>
            e441 = 441,		
 
            ///<summary>
            /// The record was already modified	
            ///</summary>
            e442 = 442,		
 
            ///<summary>
            /// An exception by concurrency has happened	
            ///</summary>
            e443 = 443,		
 
            ///<summary>
            /// The record was already deleted	
            ///</summary>
            e444 = 444,		
 
            ///<summary>
            /// Can't find an implementation on our System	
            ///</summary>
            e445 = 445,		
 
            ///<summary>
            /// Can't access files on our System	
            ///</summary>
            e446 = 446,		
 
            ///<summary>
            /// The conditions of Start action and End action are not done.	
            ///</summary>
            e448 = 448,		
 
            ///<summary>
            /// The restriction data does not exist in prirenor	
            ///</summary>
            e450 = 450,		
 
            ///<summary>
            /// the restriction action does not exist in prirenor	
            ///</summary>
            e451 = 451,		
 
            ///<summary>
            /// Condition id not specified.	
            ///</summary>
            e452 = 452,		
 
            ///<summary>
            /// The Id given for recursive helpers is not valid.	
            ///</summary>
            e453 = 453,		
 
            ///<summary>
            /// Type of condition required.	
            ///</summary>
            e454 = 454,		
 
            ///<summary>
            /// A business entity member has not been found.	
            ///</summary>
            e455 = 455,		
 
            ///<summary>
            /// The data action does not exist in prirenor	
            ///</summary>
            e456 = 456,		
 
            ///<summary>
            /// The destination data id not specified.	
            ///</summary>
            e457 = 457,		
 
            ///<summary>
            /// Restriction not specified.	
            ///</summary>
            e458 = 458,		
 
            ///<summary>
            /// The destination data restriction id not specified.	
            ///</summary>
            e459 = 459,		
 
            ///<summary>
            /// Restriction not found in business policy version.	
            ///</summary>
            e460 = 460,		
 
            ///<summary>
            /// The destination restriction data id not specified.	
            ///</summary>
            e461 = 461,		
 
            ///<summary>
            /// The source restriction data id not specified.	
            ///</summary>
            e462 = 462,		
 
            ///<summary>
            /// The parent condition id not specified.	
            ///</summary>
            e463 = 463,		
 
            ///<summary>
            /// The reserve date is not valid	
            ///</summary>
            e464 = 464,		
 
            ///<summary>
            /// The version is not valid	
            ///</summary>
            e465 = 465,		
 
            ///<summary>
            /// The option is not valid %d	
            ///</summary>
            e466 = 466,		
 
            ///<summary>
            /// Policy id param not specified	
            ///</summary>
            e467 = 467,		
 
            ///<summary>
            /// Action restriction id not specified.	
            ///</summary>
            e468 = 468,		
 
            ///<summary>
            /// The mode is not valid	
            ///</summary>
            e469 = 469,		
 
            ///<summary>
            /// The id for source map is not valid	
            ///</summary>
            e470 = 470,		
 
            ///<summary>
            /// The primary or secondary data is not valid	
            ///</summary>
            e471 = 471,		
 
            ///<summary>
            /// Data parameter id cannot be less than zero.	
            ///</summary>
            e472 = 472,		
 
            ///<summary>
            /// Id policy parameter cannot be less than one.	
            ///</summary>
            e473 = 473,		
 
            ///<summary>
            /// idVersionNumber parameter cannot be less than one.	
            ///</summary>
            e474 = 474,		
 
            ///<summary>
            /// No animation for current id policy version	
            ///</summary>
            e475 = 475,		
 
            ///<summary>
            /// Name of the new version can't be empty	
            ///</summary>
            e476 = 476,		
 
            ///<summary>
            /// Name of the animation should be unique into the policy version	
            ///</summary>
            e477 = 477,		
 
            ///<summary>
            /// idDataMappingEntity does not exist in the given policy.	
            ///</summary>
            e478 = 478,		
 
            ///<summary>
            /// idDestDataMappingEntity and idSourceDataMappingEntity must be differents.	
            ///</summary>
            e479 = 479,		
 
            ///<summary>
            /// Can't map definitions of differents Entity.	
            ///</summary>
            e480 = 480,		
 
            ///<summary>
            /// idDestDataMappingEntity can't be less than zero.	
            ///</summary>
            e481 = 481,		
 
            ///<summary>
            /// idSourceDataMappingEntity can't be less than zero.	
            ///</summary>
            e482 = 482,		
 
            ///<summary>
            /// idInputRelatedEntity can't be less than zero.	
            ///</summary>
            e483 = 483,		
 
            ///<summary>
            /// idOutputRelatedEntity can't be less than zero.	
            ///</summary>
            e484 = 484,		
 
            ///<summary>
            /// idInputEntity does not exist in this policy.	
            ///</summary>
            e485 = 485,		
 
            ///<summary>
            /// idRelatedEntity does not exist in this policy.	
            ///</summary> 
            e486 = 486,		
 
            ///<summary>
            /// idOutputEntity cannot be less than zero.	
            ///</summary>
            e487 = 487,		
 
            ///<summary>
            /// idInputEntity and idOutputEntity must be differents.	
            ///</summary>
            e488 = 488,		
 
            ///<summary>
            /// Multiple entities returned	
            ///</summary>
            e499 = 499,		
 
            ///<summary>
            /// The data id passed do not exist in prirenor	
            ///</summary>
            e500 = 500,		
 
            ///<summary>
            /// The data does not have any condition for select	
            ///</summary>
            e501 = 501,		
 
            ///<summary>
            /// The data does not have any condition in this group	
            ///</summary>
            e502 = 502,		
 
            ///<summary>
            /// The data does not exist in the restriction	
            ///</summary>
            e503 = 503,		
 
            ///<summary>
            /// No Id for the action found	
            ///</summary>
            e504 = 504,		
 
            ///<summary>
            /// No action for the Id specified found	
            ///</summary>
            e505 = 505,		
 
            ///<summary>
            /// No data condition has been defined for the action	
            ///</summary>
            e506 = 506,		
 
            ///<summary>
            /// No condition has been found for the given id	
            ///</summary>
            e507 = 507,		
 
            ///<summary>
            /// Destination data id not defined	
            ///</summary>
            e508 = 508,		
 
            ///<summary>
            /// The parameter policy version id should be greater than zero and must exist in prirenor	
            ///</summary>
            e509 = 509,		
 
            ///<summary>
            /// The idEntityActivity should be greater than zero and must exist in prirenor	
            ///</summary>
            e510 = 510,		
 
            ///<summary>
            /// The parameter destination data id should be greater than zero	
            ///</summary>
            e511 = 511,		
 
            ///<summary>
            /// The idEntity should not be empty	
            ///</summary>
            e512 = 512,		
 
            ///<summary>
            /// The idAction should not be empty	
            ///</summary>
            e513 = 513,		
 
            /// <summary>
            /// This member has no description. Its value 514 sits between e513 and e515, and it
            /// must not be renumbered.
            /// </summary>
            e514 = 514,

            ///<summary>
            /// The policyId should not be empty	
            ///</summary>
            e515 = 515,

            /// <summary>
            /// This member has no description. It is the last entry of the 500 block, and the next
            /// defined value jumps to 717.
            /// </summary>
            e516 = 516,
        #endregion
            #region 700
        ///<summary>
        /// Cant register entity in PAL	
        ///</summary>
        e717 = 717,

        ///<summary>
        /// Duplicated id - Cant register entity in PAL 
        ///</summary>
        e718 = 718,

        ///<summary>
        /// Given condition not supported  
        ///</summary>
        e719 = 719,


        ///<summary>
        /// The rule was not changed. Defintions could not be retrieved for mapping  
        ///</summary>
        e720 = 720,

        ///<summary>
        /// The list of controls or the list of dependent objects for a policy can not be building  
        ///</summary>
        e721 = 721,


        ///<summary>
        /// The prirenor class loader's GetObjects() returned more than one object.  
        ///</summary>
        e723 = 723,

        /// <summary>
        /// An unexpected error occurred while executed a Sql statement
        /// </summary>
        e724 = 724,

        /// <summary>
        /// Unknow code page
        /// </summary>
        e725 = 725,

        /// <summary>
        /// Maximum recursion depth exceeded
        /// </summary>
        e726 = 726,

        /// <summary>
        /// Cannot ignore the database error {0} because it is considered a fatal error
        /// </summary>
        e727 = 727,

        /// <summary>
        /// Variable not cast to an IComparable object
        /// </summary>
        e728 = 728,

        /// <summary>
        ///  policyId must be greater than cero
        /// </summary>
        e729 = 729,

        /// <summary>
        ///  menu name is null or empty
        /// </summary>
        e730 = 730,

        /// <summary>
        ///  description is null or empty
        /// </summary>
        e731 = 731,

        /// <summary>
        ///  policy id does not exist
        /// </summary>
        e732 = 732,

        /// <summary>
        ///  DataMapping parameter is null
        /// </summary>
        e733 = 733,

        /// <summary>
        ///  idEntity parameter is null
        /// </summary>
        e734 = 734,

        /// <summary>
        ///  destination data id  can not be null
        /// </summary>
        e735 = 735,

        /// <summary>
        ///  destination data id can not be less than 1
        /// </summary>
        e736 = 736,

        /// <summary>
        ///  source data attribute can not be null
        /// </summary>
        e737 = 737,

        /// <summary>
        ///  source data attribute id can not be less than 1
        /// </summary>
        e738 = 738,

        /// <summary>
        ///  ISideEffect is not a valid interface
        /// </summary>
        e739 = 739,
        #endregion
            #region 750
        ///<summary>
        /// The action restriciton arguments does not exist in prirenor.	
        ///</summary>
        e751 = 751,
        /// <summary>
        /// An error has occurred executing a secure wizard. Action not specified
        /// </summary>
        e752 = 752,
        /// <summary>
        /// An error has occurred executing a secure wizard. Action not allowed
        /// </summary>
        e753 = 753,
        /// <summary>
        /// Shell id cannot be empty
        /// </summary>
        e754 = 754,
        /// <summary>
        /// Levels must be zero or greater than zero
        /// </summary>
        e755 = 755,
        /// <summary>
        /// Scope group id must be greater than zero
        /// </summary>
        e756 = 756,
        /// <summary>
        /// There are rules with this data as destination,to delete it first remove the rules
        /// </summary>
        e757 = 757,
        /// <summary>
        /// There is no rules with this data as source or destination,to delete it first remove the rules
        /// </summary>
        e758 = 758,
        /// <summary>
        /// The newPolicyId cannot be less than zero 
        /// </summary>
        e759 = 759,
        /// <summary>
        /// The id of the data being updated cannot be less than zero
        /// </summary>
        e760 = 760,
        /// <summary>
        /// XPath expression cannot be null
        /// </summary>
        e761 = 761,
        /// <summary>
        /// The keyColumn cannot be null
        /// </summary>
        e762 = 762,
        /// <summary>
        /// idConnectorSetting can not be less than 0
        /// </summary>
        e763 = 763,
        /// <summary>
        /// ConnectorUser can not be null
        /// </summary>
        e764 = 764,
        /// <summary>
        /// ConnectorSetting can not be null
        /// </summary>
        e765 = 765,
        /// <summary>
        /// The relation does not exist
        /// </summary>
        e766 = 766,
        /// <summary>
        /// The relationship type is not supported
        /// </summary>
        e767 = 767,
        /// <summary>
        /// Data management not found.
        /// </summary>
        e768 = 768,
        /// <summary>
        /// Entity management not found.
        /// </summary>
        e769 = 769,
        /// <summary>
        /// table does not exist
        /// </summary>
        e770 = 770,
        /// <summary>
        /// column does not exist in the [{0}] table
        /// </summary>
        e771 = 771,
        /// <summary>
        /// Parameter id given for a restriction not found
        /// </summary>
        e772 = 772,
        /// <summary>
        /// Parameter id given for an action restriction not found
        /// </summary>
        e773 = 773,
        /// <summary>
        /// Could not cast coditionID into an integer
        /// </summary>
        e774 = 774,
        /// <summary>
        /// The procedure for this action restriction has not been found
        /// </summary>
        e775 = 775,
        /// <summary>
        /// The dataAction for the mapping action has not been found.
        /// </summary>
        e776 = 776,
        /// <summary>
        /// The restirictionData for the request has not been found.
        /// </summary>
        e777 = 777,
        /// <summary>
        /// The dataMapping for the request of a DataMappingAction related to a data action has not been found.
        /// </summary>
        e778 = 778,
        /// <summary>
        /// Cannot perform operation because a property has not initialized.
        /// </summary>
        e779 = 779,
        /// <summary>
        /// No av.mem type available to deal with the criteria selected.
        /// </summary>
        e780 = 780,
        /// <summary>
        /// The function did not return a boolean value, thus it is not possible to verify it as equal to true or false.
        /// </summary>
        e781 = 781,
        /// <summary>
        /// The current argument is not a function.
        /// </summary>
        e782 = 782,
        /// <summary>
        /// Cannot recognize the type of current argument.
        /// </summary>
        e783 = 783,
        /// <summary>
        /// Can't be able to cast the argument value into the expected type.
        /// </summary>
        e784 = 784,
        /// <summary>
        /// The current argument contains no value.
        /// </summary>
        e785 = 785,
        /// <summary>
        /// Argument type unknown.
        /// </summary>
        e786 = 786,
        /// <summary>
        /// Can't be able to evaluate the expression.
        /// </summary>
        e787 = 787,
        /// <summary>
        /// Can't be able to evaluate the operator.
        /// </summary>
        e788 = 788,
        /// <summary>
        /// At least one function is needed.
        /// </summary>
        e789 = 789,
        /// <summary>
        /// At least one constant value is needed.
        /// </summary>
        e790 = 790,
        /// <summary>
        /// At least one member entity is needed.
        /// </summary>
        e791 = 791,
        /// <summary>
        /// At least one action is needed.
        /// </summary>
        e792 = 792,
        /// <summary>
        /// At least one system parameter is needed.
        /// </summary>
        e793 = 793,
        /// <summary>
        /// At least one constant value of type date is needed.
        /// </summary>
        e794 = 794,
        /// <summary>
        /// At least one operator is needed.
        /// </summary>
        e795 = 795,
        /// <summary>
        /// Criteria not available for the data compared.
        /// </summary>
        e796 = 796,
        /// <summary>
        /// Procedure has not any output parameter.
        /// </summary>
        e797 = 797,
        /// <summary>
        /// The execution statement type does not exist.
        /// </summary>
        e798 = 798,
        /// <summary>
        /// The system has not been able to retrieve the string argument representation, because the argument type is not supported ('{0}')
        /// </summary>
        e799 = 799,
        /// <summary>
        /// The type of data you are trying to use in a stored procedure is not supported.
        /// </summary>
        e800 = 800,
        /// <summary>
        /// Cannot perform the operation because the definitions varibales ins't not valid.
        /// </summary>
        e801 = 801,
        /// <summary>
        /// The procedure does not have any result to make the search in the definition.
        /// </summary>
        e802 = 802,
        /// <summary>
        /// Cannot perform the operation because the procedure has not output paramaeter.
        /// </summary>
        e803 = 803,
        /// <summary>
        /// The definition has an empty display attribute.
        /// </summary>
        e804 = 804,
        /// <summary>
        /// Cannot perform function because is not supported for that association type.
        /// </summary>
        e805 = 805,
        /// <summary>
        /// Cannot perform function because it has not recognized the association type.
        /// </summary>
        e806 = 806,
        /// <summary>
        /// Cannot perform function because it is not supported the data type of that argument.
        /// </summary>
        e807 = 807,
        /// <summary>
        /// Cannot perform function because it does not have any element.
        /// </summary>
        e808 = 808,
        /// <summary>
        /// There is no main identifier in the entity.
        /// </summary>
        e809 = 809,
        /// <summary>
        /// There are no valid data management to make the update.
        /// </summary>
        e810 = 810,
        /// <summary>
        /// Cannot perform operation because it has not recognized the output parameters for the procedure.
        /// </summary>
        e811 = 811,
        /// <summary>
        /// Cannot perform function because the argument has not correct type.
        /// </summary>
        e812 = 812,
        /// <summary>
        /// There is no command input.
        /// </summary>
        e813 = 813,
        /// <summary>
        /// Cannot recognize the type of data.
        /// </summary>
        e814 = 814,
        /// <summary>
        /// The datasource for the procedure is not valid.
        /// </summary>
        e815 = 815,
        /// <summary>
        /// The data management does not have any data management source.
        /// </summary>
        e816 = 816,
        /// <summary>
        /// Invalid type (integer or long) required to get the data management mapping.
        /// </summary>
        e817 = 817,
        /// <summary>
        /// Cannot get the data management mapping because it has not initialized the mapping info of the entity.
        /// </summary>
        e818 = 818,
        /// <summary>
        /// The entity source is not patternMaster.
        /// </summary>
        e819 = 819,
        /// <summary>
        /// Cannot change the argument because it is not valid.
        /// </summary>
        e820 = 820,
        /// <summary>
        /// The type of destination argument is not valid.
        /// </summary>
        e821 = 821,
        /// <summary>
        /// The value for the defintion [{0}] is not valid, the type of data needs to be [{1}] getting [{2}].
        /// </summary>
        e822 = 822,
        /// <summary>
        /// The condition 'where' has not found any result for an activity ([{0}]) in the animation for this policy, thus there is no description.
        /// </summary>
        e823 = 823,
        /// <summary>
        /// The condition 'select' has no any value for an activity ([{0}])  in the animation for this policy.
        /// </summary>
        e824 = 824,
        /// <summary>
        /// The current relation type is not supported.
        /// </summary>
        e825 = 825,
        /// <summary>
        /// Invalid type (integer or long) required to get the data management mapping.
        /// </summary>
        e826 = 826,
        /// <summary>
        /// Cannot retrieve a valid data for the definition node.
        /// </summary>
        e827 = 827,
        /// <summary>
        /// Data range not supported for auto-complete.
        /// </summary>
        e828 = 828,
        /// <summary>
        /// Invalid type of define data type definition.
        /// </summary>
        e829 = 829,
        /// <summary>
        /// Cannot retrieve a valid data definition for the given id.
        /// </summary>
        e830 = 830,
        /// <summary>
        /// The datasource of the function must be master or detail.
        /// </summary>
        e831 = 831,
        /// <summary>
        /// The data value cannot have a function when the datasource is external.
        /// </summary>
        e832 = 832,
        /// <summary>
        /// Data type not supported in the argument.
        /// </summary>
        e833 = 833,
        /// <summary>
        /// The argument is not valid (has no type).
        /// </summary>
        e834 = 834,
        /// <summary>
        /// Cannot mark the data as User's function because the data type is not alphanumeric.
        /// </summary>
        e835 = 835,
        /// <summary>
        /// Cannot mark the data as User's function because the environment parameter is empty.
        /// </summary>
        e836 = 836,
        /// <summary>
        /// Cannot mark the data as System's function because the environment parameter is empty.
        /// </summary>
        e837 = 837,
        /// <summary>
        /// Cannot mark the data as Map function because the visible value location is empty.
        /// </summary>
        e838 = 838,
        /// <summary>
        /// Cannot mark the data as Map function because the datasource is external.
        /// </summary>
        e839 = 839,
        /// <summary>
        /// The data has no valid ASP form control type.
        /// </summary>
        e840 = 840,
        /// <summary>
        /// The definition node is not valid.
        /// </summary>
        e841 = 841,
        /// <summary>
        /// Cannot perfom function because the data management has no valid relation.
        /// </summary>
        e842 = 842,
        /// <summary>
        /// Type of date not supported for insert on DataBase.
        /// </summary>
        e843 = 843,
        /// <summary>
        /// Cannot change entity destination source because the entity source is null.
        /// </summary>
        e844 = 844,
        /// <summary>
        /// Cannot change entity destination source because this action is not assigned to an entity.
        /// </summary>
        e845 = 845,
        /// <summary>
        /// Cannot perform the condition evaluation because data argument has no definition.
        /// </summary>
        e846 = 846,
        /// <summary>
        /// Cannot perform the condition evaluation because this command input has no data argument.
        /// </summary>
        e847 = 847,
        /// <summary>
        /// Cannot perform the condition evaluation because the command input has no procedure output parameters with argument definition.
        /// </summary>
        e848 = 848,
        /// <summary>
        /// Cannot perform the condition evaluation because the relation type has not been determined.
        /// </summary>
        e849 = 849,
        /// <summary>
        /// Cannot perform the condition evaluation because the data type has not been determined.
        /// </summary>
        e850 = 850,
        /// <summary>
        /// Cannot perform the condition evaluation because the argument has not data relation.
        /// </summary>
        e851 = 851,
        /// <summary>
        /// Cannot perform the condition evaluation because relation has not mapping definition.
        /// </summary>
        e852 = 852,
        /// <summary>
        /// Cannot perform the related members retrieval because there is no partial criteria.
        /// </summary>
        e853 = 853,
        /// <summary>
        /// Cannot perform function because it has not recognized the association type in the relation.
        /// </summary>
        e854 = 854,
        /// <summary>
        /// Cannot retrieve the virtual entity.
        /// </summary>
        e855 = 855,
        /// <summary>
        /// Cannot find a valid data source for the action argument.
        /// </summary>
        e856 = 856,
        /// <summary>
        /// Cannot find a valid data definition for the action argument, it may be a system function.
        /// </summary>
        e857 = 857,
        /// <summary>
        /// Cannot execute the action restriction because the value is null.
        /// </summary>
        e858 = 858,
        /// <summary>
        /// Cannot change an empty argument.
        /// </summary>
        e859 = 859,
        /// <summary>
        /// Cannot change an argument which has contents into an empty argument.
        /// </summary>
        e860 = 860,
        /// <summary>
        /// Cannot change an argument into one with a function.
        /// </summary>
        e861 = 861,
        /// <summary>
        /// Cannot change an argument into one with a data condition.
        /// </summary>
        e862 = 862,
        /// <summary>
        /// Cannot change an argument into empty definition.
        /// </summary>
        e863 = 863,
        /// <summary>
        /// Cannot change an argument into empty related entity.
        /// </summary>
        e864 = 864,
        /// <summary>
        /// Policies quantity exceeds the allowed by license.
        /// </summary>
        e865 = 865,
        /// <summary>
        /// License number from PrireNor products are expired.
        /// </summary>
        e866 = 866,
        /// <summary>
        /// Statement does not exist in IL.
        /// </summary>
        e867 = 867,
        /// <summary>
        /// There was an error serializing PAL .NET objects.
        /// </summary>
        e868 = 868,
        /// <summary>
        /// Policy not found in PAL repository.
        /// </summary>
        e869 = 869,
        /// <summary>
        /// IL Could not create a valid instance for a statement.
        /// </summary>
        e870 = 870,
        /// <summary>
        /// Interval between activation dates is out of range.
        /// </summary>
        e871 = 871,
        /// <summary>
        /// Missing mail service for notification.
        /// </summary>
        e872 = 872,
        /// <summary>
        /// Missing mail settings for notification.
        /// </summary>
        e873 = 873,
        /// <summary>
        /// No repository found with the given serial id.
        /// </summary>
        e874 = 874,
        /// <summary>
        /// Variable defined more than once.
        /// </summary>
        e875 = 875,
        /// <summary>
        /// Variable has not been defined or has been undefined.
        /// </summary>
        e876 = 876,
        /// <summary>
        /// Function not found in toolbox.
        /// </summary>
        e877 = 877,
        /// <summary>
        /// Cannot evaluate restriction because IL is null.
        /// </summary>
        e878 = 878,
        /// <summary>
        /// Cannot evaluate restriction because output interface to make the validation has not existed.
        /// </summary>
        e879 = 879,
        /// <summary>
        /// Cannot evaluate restriction because output interface to make the validation has not existed.
        /// </summary>
        e880 = 880,
        /// <summary>
        /// No valid type for IL object.
        /// </summary>
        e890 = 890,
        /// <summary>
        /// Policy with serialize input index '{0}' not found in memory.
        /// </summary>
        e891 = 891,
        /// <summary>
        /// Set statement not already implemented.
        /// </summary>
        e892 = 892,
        /// <summary>
        /// Cannot update a procedure data with a null value.
        /// </summary>
        e893 = 893,
        /// <summary>
        /// the field [{0}] exceeds the maximum limit (The quantity of characters entered in the [{0}] external field is greater than the maximum allowed).
        /// </summary>
        e894 = 894,
        /// <summary>
        /// Cannot add any statement, you first need create any policy.
        /// </summary>
        e895 = 895,
        /// <summary>
        /// no substitute value was found for the virtual visual value: [{0}] 
        /// </summary>
        e896 = 896,
        /// <summary>
        /// An entity has a duplicate data: [{0}] 
        /// </summary>
        e897 = 897,
        /// <summary>
        /// object [{0}] cannot be null
        /// </summary>
        e898 = 898,
        /// <summary>
        /// El mail de contacto est vacio
        /// </summary>
        e899_UserAdmon_EmptyContactEmail = 899,
        /// <summary>
        /// Valor incorrecto para el campo [dbo.EntUser.contactEmail]
        /// </summary>
        e900_UserAdmon_InvalidContactEmail = 900,
        /// <summary>
        /// Cannot delete DisplayAttribute of policies: [{0}]
        /// </summary>
        e901_DeletingDisplayAttrib = 901,
        /// <summary>
        /// Activity has already been processed: [{0}]
        /// </summary>
        e902_ActivityAlreadyprocessed = 902,
        /// <summary>
        /// Ticket wizard by not defined entity
        /// </summary>
        e903 = 903,
        /// <summary>
        /// Ticket wizard by not defined entity selected option
        /// </summary>
        e904 = 904,
        /// <summary>
        /// Not defined entity don't have data management
        /// </summary>
        e905 = 905,
        /// <summary>
        /// Filter data not defined or is incorrect
        /// </summary>
        e906 = 906,
        /// <summary>
        /// Exists more than one action to execute
        /// </summary>
        e907 = 907,
        /// <summary>
        /// There is no data management attribute to consult
        /// </summary>
        e908 = 908,
        /// <summary>
        /// There is no records to save
        /// </summary>
        e909 = 909,
        /// <summary>
        /// Foreign key between main entity and not defined is empty
        /// </summary>
        e910 = 910,
        /// <summary>
        /// Ticket wizard by not defined entity internal error
        /// </summary>
        e911 = 911,
        /// <summary>
        /// Set date default value to not defined entity attribute
        /// </summary>
        e912 = 912,
        /// <summary>
        /// Set default value to date attribute already processed
        /// </summary>
        e913 = 913,
        /// <summary>
        /// Cannot get default value to date
        /// </summary>
        e914 = 914,
        #endregion

        #region 923
        /// <summary>
        /// the field [{0}] exceeds the maximum limit (The quantity of characters entered in the [{0}] external field is greater than the maximum allowed).
        /// </summary>
        e923 = 923,
        

        #endregion
            #region 1000
            #region 1100
            ///<summary>
            /// Unexpected error occurred while trying to create an object	
            ///</summary>
            e1110 = 1110,

            ///<summary>
            /// Cannot retrieve the methods of a type from an assembly	
            ///</summary>
            e1111 = 1111,

            ///<summary>
            /// Can't be able to convert the given value into the expected type.	
            ///</summary>
            e1113 = 1113,

            ///<summary>
            /// Cannot retrieve the parameters of a type from an assembly	
            ///</summary>
            e1114 = 1114,

            ///<summary>
            /// The system has not been able to retrieve the parameter, because the parameter type is not supported ('{0}')	
            ///</summary>
            e1115 = 1115,

            ///<summary>
            /// The condition must be of the type ConditionVO	
            ///</summary>
            e1116 = 1116,

            ///<summary>
            /// For a function an array list with parameters  was expected	
            ///</summary>
            e1117 = 1117,

            ///<summary>
            /// The number of parameters is incorrect; {0} parameters were expected but only {1} was/were founded	
            ///</summary>
            e1118 = 1118,

            ///<summary>
            /// The type of a parameter inside the array list must be ParameterVO	
            ///</summary>
            e1119 = 1119,

            ///<summary>
            /// The parameter definition is incorrect since its type (ArrayList.Count) is not equal to the given value (ParameterVO.value.length)	
            ///</summary>
            e1120 = 1120,

            ///<summary>
            /// The input destination is not a member array, or an array value cannot be assigned to a member of this type	
            ///</summary>
            e1121 = 1121,

            ///<summary>
            /// The input destination is an array and cannot be handle a single value.	
            ///</summary>
            e1122 = 1122,

            ///<summary>
            /// The source or the destination of the function is null	
            ///</summary>
            e1123 = 1123,

            ///<summary>
            /// The source of the function needs to be a variable	
            ///</summary>
            e1124 = 1124,

            ///<summary>
            /// The destination of the function is null	
            ///</summary>
            e1125 = 1125,

            ///<summary>
            /// The source of the function has a null value	
            ///</summary>
            e1126 = 1126,

            ///<summary>
            /// No prirenor class type founded for a given ILNET type	
            ///</summary>
            e1127 = 1127,

            ///<summary>
            /// A policy part (rule table, rule, boolean expression, precondition) can not be loaded	
            ///</summary>
            BusinessPolicyRuleTableCantLoad = 1128,
            BusinessPolicyRuleCantLoad = 1129,
            BusinessPolicyBooleanExpressionCantLoad = 1130,
            BusinessPolicyPreconditionCantLoad = 1131,
            #endregion
            #endregion
        }

        ///<summary>
        /// Defines exceptions prefixes
        ///</summary>
        public enum EPrefix : int
        {
            ///<summary> Business Rules</summary>
            Rules = 10,
            ///<summary> Business Entities.Rules.Pol </summary>
            Render = 11,
            ///<summary> business-entities Business Layer BusinessRules PrireNor.BusinessEntities.Rules.BusinessRules.IPolicyServices </summary>
            BL = 12,
            ///<summary> Vision definitions </summary>
            Defs = 13,
            /// <summary>Organization</summary>
            Organization = 15,
            ///<summary>WFESQUERY</summary>
            WFESQuery = 16,
            ///<summary> Scheduler</summary>
            Scheduler = 17,
            ///<summary> Resources </summary>
            Resources = 18,
            ///<summary> EntityManager </summary>
            EntityManager = 19,
            ///<summary> EntityManager.Interface.IEntityDA </summary>
            EntityManagerInterfacesIEntityDA = 20,
            ///<summary> Vision UI </summary>
            UI = 21,
            /// <summary> WFEEngine</summary>
            WFES = 22,
            /// <summary> Log </summary>
            Log = 23,
            /// <summary> Analysis </summary>
            Analysis = 24,
            /// <summary> Simple Object Access </summary>
            SOA = 25,
            /// <summary> Policy Access Layer </summary>
            PALII = 26,
            /// <summary> Interop.dll </summary>
            Interop = 27,
            /// <summary> AppDomains </summary>
            AppDomains = 28,
            /// <summary> Authentication </summary>
            Authentication = 29,
            /// <summary> Authorization </summary>
            Authorization = 30,
            /// <summary> Cache </summary>
            Cache = 31,
            /// <summary> Component Library </summary>
            ComponentLibrary = 32,
            /// <summary> Configuration </summary>
            Configuration = 33,
            /// <summary> Context Manager </summary>
            ContextManager = 34,
            /// <summary> Globalization </summary>
            Globalization = 35,
            /// <summary> LDAP </summary>
            LDAP = 36,
            /// <summary> Licensing </summary>
            Licensing = 37,
            /// <summary> Logging extended </summary>
            LogExtended = 38,
            /// <summary> Render Utilities </summary>
            RenderUtil = 39,
            /// <summary> Rules </summary>
            RulesInternalRules = 40,
            /// <summary> Scheduler service </summary>
            SchedulerServices = 41,
            /// <summary> UI.AJAX </summary>
            UIAJAX = 42,
            /// <summary> UI.Analysis </summary>
            UIAnalysis = 43,
            /// <summary> UI.Utilities </summary>
            UIUtil = 44,
            /// <summary> General Purpose Utilities </summary>
            Util = 45,
            /// <summary> Web </summary>
            Web = 46,
            /// <summary> WorkPortal </summary>
            WorkPortal = 47,
            /// <summary> PrireNor.BPM </summary>
            PrivaTo = 48,
            /// <summary> ContentManager</summary>
            ContentManager = 49
            
        }

        #endregion

        #region Attributes
        /// <summary>
        /// This is captured when the field initializer runs, that is, when the exception is
        /// constructed and not when it is thrown. The serialization constructor overwrites it with
        /// the value from the stream.
        /// </summary>
        private DateTime createdDateTime = DateTime.Now;
        private string machineName;
        private string appDomainName;
        /// <summary>
        /// This is filled from Thread.CurrentPrincipal, so it holds the principal's identity name,
        /// not the thread's Name property.
        /// </summary>
        private string threadIdentity;		// Managed thread name of current executing thread
        /// <summary>
        /// This is filled from WindowsIdentity.GetCurrent(). Under impersonation that is the
        /// impersonated account, not necessarily the process account.
        /// </summary>
        private string windowsIdentity;		// Account name of the current logged in Windows account
        /// <summary>
        /// The collection is created eagerly, so AdditionalInformation is never null on a newly
        /// constructed instance. After deserialization it holds whatever the stream contained.
        /// </summary>
        private NameValueCollection additionalInformation = new NameValueCollection();
        /// <summary>
        /// This is a public field. It is set only by subclasses such as
        /// BusinessPolicyDoesNotExistException, and it is written by GetObjectData, so it
        /// survives serialization.
        /// </summary>
        public EPrefix Prefix;
        /// <summary>
        /// This public field is never assigned in this class. The numeric code actually recorded by
        /// the constructors lives in CodError and is exposed through codError.
        /// </summary>
        public int idError;
        /// <summary>
        /// This holds the ENumberError value converted to int, for example ENumberError.e120
        /// becomes 120. It stays 0 for the parameterless constructor, and it is restored from the
        /// serialized data on deserialization.
        /// </summary>
        private int CodError;
        #endregion

        #region Public Properties
        /// <summary>
        /// Name of the computer that the error occured
        /// </summary>
        public string MachineName
        {
            get {return machineName;}
        }

        /// <summary>
        /// DateTime that the exception was created
        /// </summary>
        public DateTime CreatedDateTime
        {
            get {return createdDateTime;}
        }

        /// <summary>
        /// Application domain name that the error occured in
        /// </summary>
        public string AppDomainName
        {
            get {return appDomainName;}
        }

        /// <summary>
        /// Managed thread name of current executing thread
        /// </summary>
        public string ThreadIdentityName
        {
            get {return threadIdentity;}
        }

        /// <summary>
        /// Account name of the current logged in Windows account
        /// </summary>
        public string WindowsIdentityName
        {
            get {return windowsIdentity;}
        }

        /// <summary>
        /// Name-value collection that can hold additional information about the exception.
        /// </summary>
        /// <example>AddionalInformation.Add("FileName", "myfile.doc");</example>
        public NameValueCollection AdditionalInformation
        {
            get {return additionalInformation;}
        }

        /// <summary>
        /// This property exposes and replaces CodError. It differs from the field idError only by
        /// name, so callers must use this property to read the code the constructors set.
        /// </summary>
        public int codError 
        {
            get{return CodError;}
            set{CodError = value;}
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Base exception constructor
        /// </summary>
        public PoliciesBaseApplicationException()
        {
            // Environment details are captured on a best-effort basis. The parameterless path
            // records no error code, so codError stays 0.
            InitializeEnvironmentInformation();
        }

        /// <summary>
        /// Application exception constructor with a specific text message.
        /// </summary>
        /// <param name="message">Text describing the thrown exception</param>
        public PoliciesBaseApplicationException(ENumberError idError, string message) : base(message)
        {
            // The enum's underlying int is the public error number. For example, e405 stores 405.
            CodError = Convert.ToInt32(idError);
            // This runs after the code is stored. A failure inside it is swallowed, so the code is
            // recorded even if the environment lookups throw.
            InitializeEnvironmentInformation();
        }

        /// <summary>
        /// Application exception constructor with a inner application exception
        /// </summary>
        /// <param name="message">Text describing the thrown exception</param>
        /// <param name="inner">Inner application exception</param>
        public PoliciesBaseApplicationException(ENumberError idError,string message, Exception inner) : base(message , inner)
        {
            // The inner exception goes to the base class, so it is preserved in InnerException and
            // serialized by ApplicationException.
            CodError = Convert.ToInt32(idError);
            InitializeEnvironmentInformation();
        }

        /// <summary>
        /// Serialization constructor that initializes all properties to the values found in the stream
        /// </summary>
        /// <param name="info">The SerializationInfo that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">An Exception StreamingContext structure that contains contextual information about the source or destination</param>
        protected PoliciesBaseApplicationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // These keys must match the names written in GetObjectData exactly, or deserialization
            // throws SerializationException for the missing entry.
            machineName = info.GetString ("machineName");
            createdDateTime = info.GetDateTime("createdDateTime");
            appDomainName = info.GetString("appDomainName");
            threadIdentity = info.GetString("threadIdentity");
            windowsIdentity = info.GetString("windowsIdentity");
            // Prefix and CodError are read when present; streams written without them keep the
            // defaults. idError is not serialized.
            additionalInformation = (NameValueCollection)info.GetValue("additionalInformation", typeof(NameValueCollection));
            foreach (SerializationEntry entry in info)
            {
                if (entry.Name == "codError") CodError = Convert.ToInt32(entry.Value);
                else if (entry.Name == "prefix") Prefix = (EPrefix)Convert.ToInt32(entry.Value);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Serializes the exception.		
        /// </summary>
        /// <param name="info">An object that holds the serialized object data of the exception thrown.</param>
        /// <param name="context">An object that contains contextual information about the source or destination.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Save the results of the custom properties
            info.AddValue("machineName", machineName, typeof(string));
            // createdDateTime is written without an explicit type so that GetDateTime can read it
            // back in the serialization constructor.
            info.AddValue("createdDateTime", createdDateTime);
            info.AddValue("appDomainName", appDomainName, typeof(string));
            info.AddValue("threadIdentity", threadIdentity, typeof(string));
            info.AddValue("windowsIdentity", windowsIdentity, typeof(string));
            info.AddValue("additionalInformation", additionalInformation, typeof(NameValueCollection));
            info.AddValue("codError", CodError);
            info.AddValue("prefix", (int)Prefix);

            // Serialize the base class info and the base class will store the stack trace. This is needed to maintain
            //the depth of the exception.
            base.GetObjectData (info, context);
        }

        #endregion
        #region Private Methods
        /// <summary>
        /// Initializes our environment properties
        /// </summary>
        private void InitializeEnvironmentInformation()
        {
            // Any failure is swallowed on purpose here, because a fault while building an
            // exception must not replace the original error. For example, a null CurrentPrincipal
            // or a denied WindowsIdentity call causes this. Fields assigned before the failing
            // call keep their values, and the later ones stay null.
            try {
    
                // Get the machine name
                machineName = Environment.MachineName;

                // Get the name of the current CLR thread name
                threadIdentity = Thread.CurrentPrincipal.Identity.Name;

                // Get the name of the logged in user.
                windowsIdentity = WindowsIdentity.GetCurrent().Name;
                // This is assigned last, so if an earlier lookup throws, the app domain name stays
                // null.
                appDomainName = AppDomain.CurrentDomain.FriendlyName;

            } catch {}
            
        }

        /// <summary>
        /// Initializes our environment properties
        /// </summary>
        private void InitializeEnvironmentInformation(string m_SClass, string m_SMethod, string m_SNameBussines)
        {
            // This overload ignores its three parameters and captures exactly the same data as the
            // parameterless version. Failures are swallowed in the same way.
            try {

                // Get the machine name
                machineName = Environment.MachineName;

                // Get the name of the current CLR thread name
                threadIdentity = Thread.CurrentPrincipal.Identity.Name;

                // Get the name of the logged in user.
                windowsIdentity = WindowsIdentity.GetCurrent().Name;
                appDomainName = AppDomain.CurrentDomain.FriendlyName;

            } catch {}

        }

        /// <summary>
        /// This is an exact runtime type match. A subclass of exceptionToManage returns false, and
        /// a null inner throws NullReferenceException.
        /// </summary>
        public static bool isPolicyException (Exception inner, Type exceptionToManage)
        {
            if (exceptionToManage == inner.GetType())
                return true;
            return false;
        }
        #endregion
    }
}
