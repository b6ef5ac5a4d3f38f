using System;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;
using System.Threading;

namespace Prirenor.BusinessEntities.Rules.Policies.Exceptions
{
    /// <summary>
    /// Generic Application Exception
    /// </summary>
    [Serializable]
    public class PoliciesBaseApplicationException : ApplicationException
    {
        /// <summary>
        /// Numeric area codes that can be set on an exception through Prefix. The values are not
        /// contiguous (14 is unused), so a new area needs an unused number, and existing values
        /// must stay the same for anything that already stores them.
        /// </summary>
        public enum EPrefix
        {
            Rules = 10,
            Render = 11,
            BL = 12,
            Defs = 13,
            Organization = 15,
            WFESQuery = 16,
            Scheduler = 17,
            Resources = 18,
            EntityManager = 19,
            EntityManagerInterfacesIEntityDA = 20,
            UI = 21,
            WFES = 22,
            Log = 23,
            Analysis = 24,
            SOA = 25,
            PALII = 26,
            Interop = 27,
            AppDomains = 28,
            Authentication = 29,
            Authorization = 30,
            Cache = 31,
            ComponentLibrary = 32,
            Configuration = 33,
            ContextManager = 34,
            Globalization = 35,
            LDAP = 36,
            Licensing = 37,
            LogExtended = 38,
            RenderUtil = 39,
            RulesInternalRules = 40,
            SchedulerServices = 41,
            UIAJAX = 42,
            UIAnalysis = 43,
            UIUtil = 44,
            Util = 45,
            Web = 46,
            WorkPortal = 47,
            PrivaTo = 48,
            ContentManager = 49,
        }

        #region BusinessEntities ErrorCodes

        /// <summary>
        /// Error numbers used as codError. Each member's value equals the digits in its name, and
        /// the gaps (399, 424, 447, 449, 517 to 716 and others) are numbers that are not assigned.
        /// Renumbering a member changes the code that gets reported for it.
        /// </summary>
        public enum ENumberError
        {
            #region Policies Problems

            // Policy Errors
            e118 = 118, //"The idPolicy '{0}' doesn't exist";
            e119 = 119, //"The policy named '{0}' doesn't exist";
            e120 = 120, // "The policy '{0}' doesn't have a version with the idPolicyVersion '{1}'"

            // Policy Attribute Errors
            e121 = 121, // "The PolicyAttribute Params for query execution are not valid"
            e122 = 122, // "The PolicyAttribute Params for retrieving tree did not match"
            e123 = 123, //"The PolicyAttribute's ServerAttribute doesn't exist'"
            e124 = 124, //"The PolicyAttributeOption's Option object doesn't exist'"

            // Policy Version Errors
            e125 = 125, // "The given policy version id, doesn't exist in the current data context"
            e126 = 126, // "PolicyValue:IsCurrent does not match"
            e127 = 127, // "Cannot remove a policy that has active policy instances for the process"
            e128 = 128, //The campaign attribute '{0}' type '{1}' could not be determined
            e129 = 129, //Multiquery was off, but the origin type for the global retrieve is '{0}'. Type forcecast must be used.
            e130 = 130, //Multiquery was off, but the destination type for the retrieve from '{0}' is '{1}'. Type forcecast must be used.
            e131 = 131, //The destination type for the path variables cannot be determined. Multiquery is turned off.
            e132 = 132, //No entity path has been specified for the query variable. Multiquery is turned off.
            e133 = 133, //Stored query not found.
            e134 = 134, //The origin and destination in storedQuery {0} are different
            e135 = 135, //StoredQuery:idEntityTree does not match
            e136 = 136, //Formula has no retrieve.
            e137 = 137, //Parameter order in filter formula {0} not used. It is missing in formula.
            e138 = 138, //Parameter order in filter formula {0} not defined as input parameter in query.
            e139 = 139, //Value {0} of parameter order in filter formula is not valid.

            //Simulation
            e176 = 176, //Filter contains no values
            e177 = 177, //Variable {0} is not assigned to activity {1}
            e178 = 178, //Entity {0} is not found in activity ({1})
            e179 = 179, //Attribute {0} is not found in entity ({1})
            // BusinessEntities
            e180 = 180, //No form could be assigned to activity {0}
            e181 = 181, //(Role not found) No form could be assigned to activity {0}
            e182 = 182, //Role {0} assigned to form {1} of activity {2} has no users.
            e183 = 183, //Entity name {0}  was not found.
            e184 = 184, //Attribute name {0} of entity {1} was not found.
            e185 = 185, //Reassign users error (all activities have an unexpected status)
            e186 = 186, //Reassign users error (Role {0} user must be assigned to the activity)
            e187 = 187, //Reassign users error (All users must be assigned to the activities)
            e188 = 188, //Reassign users error (Unexpected status for the activity)
            e189 = 189, //Reassign users error (Case does not contain subprocess)
            e190 = 190, //Reassign users error (No cases found)
            e191 = 191, //Error: No mapped role was found
            e192 = 192, //Error:No users found in role {0}
            // Entity Defs
            e193 = 193, //Error: The specified entity does not exist in the given data context {0}
            e194 = 194, //Error: The activity points to a run-time entity path that does not exist
            e195 = 195, //Error No attributes were found for the destination of the query variable.
            e196 = 196, //Error deleting filter formula.
            e197 = 197, //Error deleting simulation filter formulas.
            e198 = 198, //Error killing policy {0}. Case {1} not found
            e199 = 199, //Error: User not belongs to role
            e200 = 200, //Error: Attribute {0} caption not found for level {1}(the entity {2}, attribute {3})
            e201 = 201, //Error: Entity's Id not found in attribute header for entity {0} and a same level attribute {1}
            e202 = 202, //Error: Attribute {0} is an entity type
            e203 = 203, //Error: Attribute {0} not found in header
            e204 = 204, //Error: No immediate path in server attribute {0}
            e205 = 205, //Warning: Multiquery is off, but an automatic mapping ocurred. To avoid ambiguity please specify one of the entities.
            e206 = 206, //Error: Missing immediate path in StoredQueryPath {0}
            e207 = 207, //pathEntitiesInRaw does not contain Id column.
            e208 = 208, //Multiple immediate paths detected using multiquery off ({0})
            e209 = 209, // Extended properties for parameter are not valid JSON(The extended properties for parameter '{0}' are not valid JSON)

            #endregion

            #region Runtime Problems

            /// <summary>
            /// Runtime errors, reported when no case is current or when activity summaries cannot
            /// be read.
            /// </summary>
            e300 = 300, //"There isn't current Case"
            e301 = 301, // "Error getting information from summary of provided activities"

            #endregion

            #region Rules Problems

            /// <summary>
            /// Rule and formula evaluation errors. Codes 322 to 328 carry the same message text, so
            /// only the number tells the call sites apart.
            /// </summary>
            e302 = 302, //"The given query variable doesn't exist"
            e303 = 303, //  "No process provided"
            e304 = 304, //  "Invalid variable name"
            e305 = 305, //  "Invalid type name"
            e306 = 306, //  "Wrong syntax in formula"
            e307 = 307, //  "There isnt an expression to evaluate in the current evaluation formula",source?:"Prirenor.Rules.BusinessEntities
            e308 = 308, //  "Policy MaximumValue violated"
            e309 = 309, //  "Policy MinimumValue violated"
            e310 = 310, //  "Policy Rule violated"
            e311 = 311, //  "Error creating policy instance"
            e312 = 312, //  "Wrong syntax in action formula"
            e313 = 313, //  "The operator '{0}' is not supported in Exec expressions",source?:"Prirenor.Rules.BusinessEntities
            e314 = 314, //  "The name of the current entity is null, removed idParent data test filter require this name. Notice that the results will be different that the design time results",source?:"Prirenor.Rules.BusinessEntities
            e315 = 315, //  "The result of the operation is an entity. Left side of the exec operation must be an atribute",source?:"Prirenor.Rules.BusinessEntities
            e316 = 316, //  "Wrong operation in formula. Attention may not be as tradictionnal",source?:"Prirenor.Rules.BusinessEntities
            e317 = 317, //  "Operators #mul, #div, #sub available only for integer or floats, #sum allow strings or ints or floats",source?:"Prirenor.Rules.BusinessEntities
            e318 = 318, //  "Left value for Zel operatos #mul, #div, #sub #sum is invalid (must be integer, float or string or entity)",source?:"Prirenor.Rules.BusinessEntities
            e319 = 319, //  "Right value for Zel operatos #mul, #div, #sub #sum is invalid (must be integer, float or string or entity)",source?:"Prirenor.Rules.BusinessEntities
            e320 = 320, //  "Feature was coming back with asymetric behaviours... will be officially added to the language in the nex release",source?:"Prirenor.Rules.BusinessEntities
            e321 = 321, //  "Wrong syntax in if formula",source?:"Prirenor.Rules.BusinessEntities
            e322 = 322, //  "Exception retrieving object value. Value was assigned to null. Review your scripts if you want to avoid crashes"
            e323 = 323, //  "Exception retrieving object value. Value was assigned to null. Review your scripts if you want to avoid crashes"
            e324 = 324, //  "Exception retrieving object value. Value was assigned to null. Review your scripts if you want to avoid crashes"
            e325 = 325, //  "Exception retrieving object value. Value was assigned to null. Review your scripts if you want to avoid crashes"
            e326 = 326, //  "Exception retrieving object value. Value was assigned to null. Review your scripts if you want to avoid crashes"
            e327 = 327, //  "Exception retrieving object value. Value was assigned to null. Review your scripts if you want to avoid crashes"
            e328 = 328, //  "Exception retrieving object value. Value was assigned to null. Review your scripts if you want to avoid crashes"
            e329 = 329, //  "You must supply a process when initializing specific process Rules context",source?:"Prirenor.Rules.BusinessEntities
            e330 = 330, // "Must set policyContext prior to set policyName"
            e331 = 331, // "An exception has occurred when trying to execute rule : {0}"
            e332 = 332, // "The origin variable should not be null"
            e333 = 333, // "The attribute '{0}' defined for entity '{1}', was not found in an Entity Tree using level '{2}' '
            e334 = 334, // "The entity '{0}', was not found in an Entity Tree using level '{1}' '
            e335 = 335, // "The attribute '{0}' defined for entity '{1}', was not found"
            e336 = 336, // "The entity '{0}' from the path '{1}' was not found"
            e337 = 337, // "Entitydef cannot be null"
            e338 = 338, // "The expression '{0}' not defined "
            e339 = 339, // "Error getting immediate path for attribute {0} with path {1}

            #endregion

            #region Scheduler Problems

            e340 = 340, //"There was an error retrieving the current scheduler settings"
            e341 = 341, // "The setting name does not exist in Parameters, in order to change this value you need to add it manually"

            #endregion

            #region User Errors

            e342 = 342, // "an error ocurred when creating user, verify the inner exception"	

            #endregion

            #region Pall II

            /// <summary>
            /// Members without a message comment here still reserve their number.
            /// </summary>
            e343 = 343,
            e344 = 344, //  "The specified PropertyPath was not found"
            e345 = 345,  //  "Unable to set value in property"
            e346 = 346,  //  "Unable to get value from property"
            e347 = 347,
            e348 = 348,
            e349 = 349,
            e350 = 350, // "Method {0} not found in {1} with static flags public, instance, static and ignorecase"
            e351 = 351, //   "Method {0} not found,"
            e352 = 352,
            e353 = 353,
            e354 = 354,

            //Map
            e355 = 355,
            e356 = 356,
            e357 = 357,
            e358 = 358,
            e359 = 359,
            e360 = 360,

            //Integration
            e361 = 361,
            e362 = 362,
            e363 = 363,
            e364 = 364,
            e365 = 365,
            e366 = 366,
            e367 = 367,
            e368 = 368,

            e369 = 369,

            //Initial Values

            e370 = 370, //Render index found, but has one or more issues
            e371 = 371,
            e372 = 372,
            e373 = 373,
            e374 = 374,
            e375 = 375,
            e376 = 376,
            e377 = 377,
            e378 = 378,
            e379 = 379,
            e380 = 380,
            e381 = 381, //Default op render found, but the render index to find it was messed up
            e382 = 382,
            e383 = 383,
            e384 = 384,
            e385 = 385,
            e386 = 386,
            e387 = 387,
            e388 = 388,
            e389 = 389,
            e390 = 390,
            e391 = 391,
            e392 = 392, //Display render found, but has one or more issues
            e393 = 393,
            e394 = 394,
            e395 = 395,
            e396 = 396,
            e397 = 397, //No default initial value was found, returning dummy
            e398 = 398, // No dislay render found in property, using dummy
            /// <summary>
            /// 399 is skipped, so e398 is followed directly by e400.
            /// </summary>
            e400 = 400, //Exception searching for Mapping in activity ({0})
            e401 = 401, //Exception searching for automatic mapping
            e402 = 402, //Default mapping not found ({0}).
            e403 = 403,
            e404 = 404, //The default mapping does not have a render index
            e405 = 405, //({0}.{2}) has already been mapped to ({1}.{3})
            e406 = 406, //The default mapping does not have a display render
            e407 = 407, //The property {0} is not found
            e408 = 408, //Physical type not found {0} in property {1} {2}
            e409 = 409, //The property {0} were not format at the registry {1}
            e410 = 410, //In desktop, no IR object were found
            e411 = 411, //Error creating rendering
            e412 = 412, //The property {0} were not labeled at the registry {1}
            e413 = 413, //Error creating initial value desktop renderer
            e414 = 414, //New version. No default display render found in property, returning dummy
            e415 = 415, //New version. No default runtime value was found, returning dummy
            e416 = 416, //New version. Error creating initial value desktop renderer
            e417 = 417, //The path to show cannot be mappable
            e418 = 418, //The fieldgroup for path {0} were not found
            e419 = 419, //Multiple fieldgroup were found
            e420 = 420, //The path to show cannot be multifieldgroup
            e421 = 421, //The fieldgroup has no assigned method to show
            e422 = 422, //There is an error trying to execute the method to show the item
            e423 = 423, //Error doing the validation method

            //Errors MapToExpression

            e425 = 425, //Physical type not found for attribute
            e426 = 426, //The path {0} is not valid in entity {1}
            e427 = 427,
            e428 = 428, //{0} is not an entity type in entity {1}
            e429 = 429, //The physical type must be Entity
            e430 = 430, //The path {0}.{1} is not valid
            e431 = 431, //This method is only to map attributes
            e432 = 432, //Validation path referenced missing
            e433 = 433, //Display path referenced missing
            e434 = 434, //Function {0} is not supported
            e435 = 435, //The initial value must be for {0}
            e436 = 436, //Not supported function in this context {0}
            e437 = 437, //Error Sending a validation message
            e438 = 438, //Get value has not expression
            e439 = 439,
            e440 = 440, //GetExpression is null
            e441 = 441, //Cannot set because the expression is null
            e442 = 442, //Error calling webservice
            e443 = 443, //Error reading http response for further processing from the backend to the server
            e444 = 444, //Error getting (correctly) the show map
            e445 = 445,
            e446 = 446,
            e448 = 448, //Error using the field controlled by each map
            e450 = 450, //Error while getting the validation map
            e451 = 451, //Error doing the validation method
            e452 = 452, //Error while getting the display map
            e453 = 453, //Error doing the display propertie method
            e454 = 454,

            #endregion

            #region Prirenor Analytics

            /// <summary>
            /// The message comments here mix {n} and [n] placeholders. The bracketed ones are not
            /// format slots for string.Format.
            /// </summary>
            e455 = 455, //An error ocurred while saving forking the given template, from database:{0}, templateName:{1}, idForkedDatabase:[2]",
            e456 = 456, //"An error ocurred while trying to compute indicators of the process: guidProcess [0], startDate ranges[1], endDate ranges[2]",
            e457 = 457,
            e458 = 458, //"an unespected error occurred at creating the analytics database {0}",
            e459 = 459, //"an unespected error occurred while uninstalling prirenor analytics database {0}",
            e460 = 460, //"an unespected error occurred at installing the analytics default template ",
            e461 = 461, //"an unespected error occurred while deleting the prirenor analytics template of the database {0}",
            e462 = 462, //"Action not posible. The Template {0} Could not be found",
            e463 = 463, //An error occurred while reading {0} process structure xml file.
            e464 = 464, //An unespected error occurred while importing \"{0}\" process structure into {1} database.
            e465 = 465, //An error occurred while creating the {0} collection of query objects.
            e466 = 466, //An error occurred while creating the {0} collection of query objects.
            e467 = 467, //An error occurred while looking for the query: {0}
            e468 = 468, //An error occurred while looking for queries code names in directory [0] with path {1}
            e469 = 469, //An error occurred while looking for indicator: {0}
            e470 = 470, //An error occurred while consuming the query {0}
            e471 = 471, //An error occurred while looking for indicators code names in directory {0}
            e472 = 472, //The file ({0}) exists however there's no record in BD
            e473 = 473, //An unexpected error occurred while retrieving the available templates
            e474 = 474, //An unexpected error occurred while retrieving the list of the current templates (name,guid)
            e475 = 475, //"An unexpected error occurred while retrieving the current status of the installations", sourceFile: "AnalyticsDB.cs", 
            e476 = 476, //An unexpected error occurred while reading the project template file {0}
            e477 = 477, //An unexpected error occurred while reading the project template file {0}
            e478 = 478, //An unexpected error occurred while installing template (guid: [0]) into the prirenor database
            e479 = 479, //Error at AnalyticsDB:the template file dtsx, guid: {0}, file: [1] doesn't exist
            e480 = 480, //An unexpected error occurred while reading the dtsx file {0}
            e481 = 481, //An unexpected error then installing package (guid: [0]) into the prirenor database
            e482 = 482, //'An unexpected error occurred while downloading the template from prirenor templates store
            e483 = 483, //The host haven't been resolved, the network sucks or there is some kind of firewall
            e484 = 484, //The template doesnt exist in the prirenor store
            e485 = 485, //The template already exist, please check the template version to be newer if you want to update it
            e486 = 486, //"An error ocurred while creating the folders for the downloading of the template, directory to be created {0}", source: "Projects", 
            e487 = 487, //"An error ocurred while creating the windows services, Reinstall the services or ask for support", source: "PrirenorServerConfig", 
            e488 = 488, //"Service Database not started: {0}", 
            e499 = 499, //An unespected error occurred while importing \"{0}\" report into {1} database.
            e500 = 500, //An unexpected error occurred while uninstalling the reports into {0} database.         
            e501 = 501, //"The package installer could not install the package because the connection string is empty.", 
            e502 = 502, //{0}
            e503 = 503, //{0}
            e504 = 504, //{0}, list of given parameters: {1}",
            e505 = 505, //{0}, list of given parameters: {1}",
            e506 = 506, //12007    504/Gateway Timeout
            e507 = 507,
            e508 = 508, //An unexpected error occurred while moving the database
            e509 = 509, //An unexpected error occurred while moving the cube
            e510 = 510, //An unexpected error occurred while update Analytics DB password's user
            e511 = 511, //An unexpected error occurred while update Analytics Cube password's user
            e512 = 512, //An unexpected error occurred while retrieving the xml datasource view format from the database
            e513 = 513, //An unexpected error occurred while update Analytics SSRS datasource's password
            e514 = 514, //DataSource {0} nof found in {1}
            e515 = 515, //Redirecting to new {0} address {1}
            #endregion

            #region Process Templates errors
            /// <summary>
            /// Codes jump from 516 to 717. Nothing in this enum uses 517 to 716.
            /// </summary>
            e516 = 516, // "The publication's date must be a valid date-time value.", SourceFile = "ProcessTemplate.cs", 
            e717 = 717, // "Error parsing {0} property: {1}"
            e718 = 718, // "Case locked by work item"
            e719 = 719, // Error parsing the {0} property: {1}", 
            e720 = 720, // "Error parsing the {0} property: {1}"
            e721 = 721, // "Cannot find the collapse/expand grid property: {0}"
            e723 = 723, //"Error parsing {0} property: {1}"
            e724 = 724,
            e725 = 725, // "An unexpected error occurred while saving/generating forms".
            e726 = 726, // "An unexpected error occurred while saving layout xml"
            e727 = 727, // "An unexpected error occurred while saving pre-render xml"
            e728 = 728, // "Error parsing {0} property. {1}"
            e729 = 729, // "Error parsing {0} property ({1}). {2}"
            e730 = 730, // "Error parsing {0} property ({1}) for the execinputmap. {2}"
            e731 = 731, // "Error parsing {0} property ({1}) for the exeoutputmap. {2}"
            e732 = 732, // "An unexpected error occurred while saving/generating rule templates/rules"
            e733 = 733, // "An unexpected error occurred while processing render xml for form {0} from design baseline {1}"
            e734 = 734, // "An unexpected error occurred while importing the process template {0}"
            e735 = 735, // "An exists already exists the process {0} into Design Database, wrong operation error"
            e736 = 736, // Generation of interface class has an error: {0}, line: {1}
            e737 = 737,
            e738 = 738,
            e739 = 739,
            e751 = 751,
            e752 = 752,
            e753 = 753, // Generation of interface class has an error: {0}, line: {1}
            e754 = 754,
            e755 = 755,
            e756 = 756,
            e757 = 757,
            e758 = 758,
            e759 = 759,
            e760 = 760,
            e761 = 761,
            e762 = 762,
            e763 = 763,
            e764 = 764,
            e765 = 765,
            e766 = 766,
            e767 = 767,
            e768 = 768,
            e769 = 769,
            e770 = 770,
            e771 = 771,
            e772 = 772,
            e773 = 773,
            e774 = 774,
            e775 = 775,
            e776 = 776,
            e777 = 777,
            e778 = 778,
            e779 = 779,
            e780 = 780,
            e781 = 781,
            e782 = 782,
            e783 = 783,
            e784 = 784,
            e785 = 785,
            e786 = 786,
            e787 = 787,
            e788 = 788,
            e789 = 789,
            e790 = 790,
            e791 = 791,
            e792 = 792,
            e793 = 793,
            e794 = 794,
            e795 = 795,
            e796 = 796,
            e797 = 797,
            e798 = 798,
            e799 = 799,
            e800 = 800,
            e801 = 801,
            e802 = 802,
            e803 = 803,
            e804 = 804,
            e805 = 805,
            e806 = 806,
            e807 = 807,
            e808 = 808,
            e809 = 809,
            e810 = 810,
            e811 = 811,
            e812 = 812,
            e813 = 813,
            e814 = 814,
            e815 = 815,
            e816 = 816,
            e817 = 817,
            e818 = 818,
            e819 = 819,
            e820 = 820,
            e821 = 821,
            e822 = 822,
            e823 = 823,
            e824 = 824,
            e825 = 825,
            e826 = 826,
            e827 = 827,
            e828 = 828,
            e829 = 829,
            e830 = 830,
            e831 = 831,
            e832 = 832,
            e833 = 833,
            e834 = 834,
            e835 = 835,
            e836 = 836,
            e837 = 837,
            e838 = 838,
            e839 = 839,
            e840 = 840,
            e841 = 841,
            e842 = 842,
            e843 = 843,
            e844 = 844,
            e845 = 845,
            e846 = 846,
            e847 = 847,
            e848 = 848,
            e849 = 849,
            e850 = 850,
            e851 = 851,
            e852 = 852,
            e853 = 853,
            e854 = 854,
            e855 = 855,
            e856 = 856,
            e857 = 857,
            e858 = 858,
            e859 = 859,
            e860 = 860,
            e861 = 861,
            e862 = 862,
            e863 = 863,
            e864 = 864,
            e865 = 865,
            e866 = 866,
            e867 = 867,
            e868 = 868,
            e869 = 869,
            e870 = 870,
            e871 = 871, // Integrated Authentication
            e872 = 872,
            e873 = 873,
            e874 = 874,
            e875 = 875,
            e876 = 876,
            e877 = 877,
            e878 = 878,
            e879 = 879,
            e880 = 880,
            e890 = 890,
            e891 = 891,
            e892 = 892,
            e893 = 893,
            e894 = 894,
            e895 = 895,
            e896 = 896,
            e897 = 897,
            e898 = 898,
            /// <summary>
            /// From here some members add a suffix to the number. The numeric value still matches
            /// the digits.
            /// </summary>
            e899_UserAdmon_EmptyContactEmail = 899,
            e900_UserAdmon_InvalidContactEmail = 900,
            e901_DeletingDisplayAttrib = 901,
            e902_ActivityAlreadyprocessed = 902,
            e903 = 903,
            e904 = 904,
            e905 = 905,
            e906 = 906,
            e907 = 907,
            e908 = 908,
            e909 = 909,
            e910 = 910,
            e911 = 911,
            e912 = 912,
            e913 = 913,
            e914 = 914,
            e923 = 923,
            /// <summary>
            /// Codes 915 to 922 and 924 to 1109 are unused. 1112 is skipped as well.
            /// </summary>
            e1110 = 1110,
            e1111 = 1111,
            e1113 = 1113,
            e1114 = 1114,
            e1115 = 1115,
            e1116 = 1116,
            e1117 = 1117,
            e1118 = 1118,
            e1119 = 1119,
            e1120 = 1120,
            e1121 = 1121,
            e1122 = 1122,
            e1123 = 1123,
            e1124 = 1124,
            e1125 = 1125,
            e1126 = 1126,
            e1127 = 1127,
            #endregion
            // The history log's setup file could not be loaded (037 HistoryLogDA)
            SetupFileLoadError,
        }

        #endregion

        // Error-definition
        public int idError;
        /// <summary>
        /// This is left at its default value unless a derived type assigns it, as
        /// BusinessPolicyDoesNotExistException does with Defs. It is written by GetObjectData
        /// and read back by the serialization constructor.
        /// </summary>
        public EPrefix Prefix;
        /// <summary>
        /// Holds the ENumberError value as an int. It is serialized, so after deserialization
        /// codError keeps its value.
        /// </summary>
        int CodError;

        #region Private Attributes

        private string machineName;
        /// <summary>
        /// Set when the object is constructed, not when it is thrown, and it uses local time.
        /// </summary>
        private DateTime createdDateTime = DateTime.Now;
        private NameValueCollection additionalInformation = new NameValueCollection();
        private string appDomainName;
        private string threadIdentity;
        private string windowsIdentity;

        #endregion

        public string MachineName
        {
            get { return machineName; }
        }
        public DateTime CreatedDateTime
        {
            get { return createdDateTime; }
        }
        public string AppDomainName
        {
            get { return appDomainName; }
        }
        public string ThreadIdentityName
        {
            get { return threadIdentity; }
        }
        public string WindowsIdentityName
        {
            get { return windowsIdentity; }
        }
        public NameValueCollection AdditionalInformation
        {
            get { return additionalInformation; }
        }
        /// <summary>
        /// Public setter, so a caller can replace the number given to the constructor.
        /// </summary>
        public int codError
        {
            get { return CodError; }
            set { CodError = value; }
        }

        #region Constructors Public

        /// <summary>		
        /// Prirenor BusinessEntities error's root. Stores additional environment information for fast debugging 
        /// </summary>
        public PoliciesBaseApplicationException()
        {
            // Leaves codError at 0 because no error number is supplied.
            InitializeEnvironmentInformation();
        }
        public PoliciesBaseApplicationException(ENumberError idError, string message)
            : base(message)
        {
            // Stores the enum's underlying value, for example ENumberError.e118 becomes 118.
            this.CodError = Convert.ToInt32(idError);
            InitializeEnvironmentInformation();
        }

        public PoliciesBaseApplicationException(ENumberError idError, string message, Exception inner) : base(message,inner) 
        {
            this.CodError = Convert.ToInt32(idError);
            InitializeEnvironmentInformation();
        }

        #endregion

        #region Constructor Protected
        /// <summary>
        /// Reads back exactly the keys that GetObjectData writes. A key that is renamed on one side
        /// but not the other makes info.GetString throw during deserialization.
        /// </summary>
        protected PoliciesBaseApplicationException(	SerializationInfo info, StreamingContext context) : base(info,context)
        {

            machineName = info.GetString("machineName");
            createdDateTime = info.GetDateTime("createdDateTime");
            appDomainName = info.GetString("appDomainName");
            threadIdentity = info.GetString("threadIdentity");
            windowsIdentity = info.GetString("windowsIdentity");
            additionalInformation = (NameValueCollection) info.GetValue("additionalInformation",

                typeof(NameValueCollection));
            // codError and prefix are read when present; streams written without them keep the
            // defaults.
            foreach (SerializationEntry entry in info)
            {
                if (entry.Name == "codError") CodError = Convert.ToInt32(entry.Value);
                else if (entry.Name == "prefix") Prefix = (EPrefix)Convert.ToInt32(entry.Value);
            }
        }
        #endregion

        /// <summary>
        /// Writes the environment fields before calling base.GetObjectData, which adds the standard
        /// Exception state. The key names must match the ones the protected constructor reads.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand,SerializationFormatter=true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {

            info.AddValue("machineName",machineName, typeof(string));
            info.AddValue("createdDateTime",createdDateTime);
            info.AddValue("appDomainName",appDomainName,typeof(string));
            info.AddValue("threadIdentity",threadIdentity,typeof(string));
            info.AddValue("windowsIdentity",windowsIdentity,typeof(string));
            info.AddValue("codError",CodError);
            info.AddValue("prefix",Prefix,typeof(EPrefix));
            info.AddValue("additionalInformation",additionalInformation, typeof(NameValueCollection));
            base.GetObjectData(info,context);
        }

        private void InitializeEnvironmentInformation()
        {
            // If one lookup throws, for example Thread.CurrentPrincipal being null, the fields
            // after it keep their null value, and the exception is still built.
            try
            {
                machineName = System.Environment.MachineName;
                threadIdentity = Thread.CurrentPrincipal.Identity.Name;
                windowsIdentity = WindowsIdentity.GetCurrent().Name;
                appDomainName = AppDomain.CurrentDomain.FriendlyName;
            }
            catch
            {
                // if an exception occurs during initializing the environment information,
                // we don't want this to hide the original exception, so it is eaten silently.	
            }
        }

        /// <summary>
        /// The three parameters are ignored. It captures the same fields as the overload without
        /// parameters.
        /// </summary>
        private void InitializeEnvironmentInformation(string m_SClass, string m_SMethod, string m_SNameBussines)
        {
            try
            {
                machineName = System.Environment.MachineName;
                threadIdentity = Thread.CurrentPrincipal.Identity.Name;
                windowsIdentity = WindowsIdentity.GetCurrent().Name;
                appDomainName = AppDomain.CurrentDomain.FriendlyName;
            }
            catch
            {
                // if an exception occurs during initializing the environment information,
                // we don't want this to hide the original exception, so it is eaten silently.	
            }
        }

        /// <summary>
        /// Determines whether [is policy exception] [an exception desired to manage] 
        /// </summary>
        /// <param name="inner">The inner.</param>
        /// <param name="exceptionToManage">The exception type to manage.</param>
        /// <returns>
        ///   <c>true</c> if [is policy exception] [an exception desired to manage]; otherwise, <c>false</c>.
        /// </returns>
        public static bool isPolicyException(Exception inner, Type exceptionToManage)
        {
            // Exact type match only. A subclass of exceptionToManage returns false. A null inner
            // throws NullReferenceException.
            if (exceptionToManage == inner.GetType())
            {
                return true;
            }
            return false;
        }
    } // Class
}
