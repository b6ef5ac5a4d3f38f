/*
 * Defines the serializable application exception that carries a numeric error code and a record of
 * where it was created. Each public constructor passes the message, and the inner exception when
 * given, to ApplicationException. It stores the ENumberError as an int when one is passed, then
 * calls InitializeEnvironmentInformation to record the machine, Windows account, app domain and
 * thread principal. GetObjectData and the protected constructor write and read those values under
 * matching keys, so they survive serialization. The nested EPrefix and ENumberError enums hold the
 * layer prefixes and the error codes.
 */
using System;
using System.Collections.Specialized;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Security.Principal;
using System.Threading;
namespace PrireNor.Defs
{
    /// <summary>
    /// Summary description for BaseApplicationException.
    /// </summary>
    [Serializable()]
    public class BaseApplicationException : ApplicationException
    {
        /// <summary>
        /// Filled by InitializeEnvironmentInformation at construction or restored from a stream;
        /// stays null when capture throws before reaching it.
        /// </summary>
        private string machineName;
        /// <summary>
        /// Set from DateTime.Now (local time) when the object is built; the serialization
        /// constructor overwrites it with the stored value, so a deserialized copy keeps its
        /// original creation time.
        /// </summary>
        private DateTime createdDateTime = DateTime.Now;
        /// <summary>
        /// FriendlyName of the AppDomain the exception was constructed in; after deserialization it
        /// still names the sender's domain, not the receiver's.
        /// </summary>
        private string appDomainName;
        /// <summary>
        /// Empty string rather than null when the principal lookup returned null; null only when
        /// capture stopped before this step.
        /// </summary>
        private string threadIdentity;
        /// <summary>
        /// Name from WindowsIdentity.GetCurrent, which can differ from the thread principal held in
        /// threadIdentity.
        /// </summary>
        private string windowsIdentity;
        /// <summary>
        /// Created empty so AdditionalInformation never returns null on a new instance; callers add
        /// pairs through that getter, and the whole collection is serialized.
        /// </summary>
        private NameValueCollection additionalInformation = new NameValueCollection();
        /// <summary>
        /// No constructor here assigns this public field and GetObjectData does not write it. It
        /// stays at 0, a value no EPrefix member has, unless the code that throws sets it.
        /// </summary>
        public EPrefix Prefix;

        /// <summary>
        /// Lista de errores, la cantidad de errores es limitada pues es 
        /// necesario generar quemados para que los labels del framework traduzcan
        /// de acuerdo a lo deseado
        /// 1. Las funciones se dejan identificadas por rangos
        /// 	118 a 139 Funcionalidad de Consultas
        ///		176 a 199 Workflow
        ///		200 Seguridad login/password
        ///		201 Generación de Páginas
        ///		202 Generación de Páginas, El control de página no existe.
        ///		300 a 339 Acceso a metadata
        /// <!-- Metadata --> 
        ///		MT_BAException						= Errores de negocio en metadata 
        ///		MT_BAException_getEntity			= 500
        ///		MT_BAException_getRelationEntity	= 501
        ///		MT_BAException_modifyRelationEntity = 502
        ///		MT_BAException_eliminateRelationEntity	= 503
        ///		MT_BAException_addRelationEntity	= 504
        ///		MT_BAEManager_getAttribute			= 505
        ///		MT_BAEManager_modifyAttribute	= 506
        ///		MT_BAEManager_removeAttribute	= 507
        ///		MT_BAEManager_addAttribute		= 508
        ///		MT_BAEManager_getAttributeByName = 509
        ///		MT_BAEManager_getEntityByName	= 510
        ///     MT_BAEManager_getAttributeByEntityName = 511
        /// <!-- Datos -->
        ///		DS_BAException						= Errores de negocio en la capa de datos
        ///		DS_BAException_executeSQL			= 600
        ///		DS_BAException_executeTableSQL		= 601
        ///		DS_BAException_executeRowSQL		= 602
        ///		DS_BAException_executeScalarSQL		= 603
        ///		DS_BAException_executeEntitySQL		= 604	
        ///		DS_BAException_executeEntitySQLRow	= 605
        ///		DS_BAException_executeProcess		= 606    
        /// <!-- Reglas -->
        ///		RL_BAException						= Errores de negocio en Reglas
        ///		RL_BAException_executeProcess		= 700
        ///		RL_BAException_executeProcessAll	= 701
        ///		RL_BAException_assignProcess		= 702
        ///		RL_BAException_eliminatesProcess	= 703
        ///		RL_BAException_designateObjectCase	= 704
        ///		RL_BAException_designation			= 705
        ///		RL_BAException_transition_of_activity = 706
        ///		RL_BAException_Insert				= 707
        ///		RL_BAException_Update				= 708
        ///		RL_BAException_Delete				= 709
        ///		RL_BAException_Find					= 710
        ///		RL_BAException_Rollback				= 711
        ///     RL_BAException_GetCase              = 717
        /// <!-- Generador de Páginas -->
        ///		RND_BAException						= Errores de negocio en Render
        ///		RND_BAException_Insert				= 800
        ///		RND_BAException_Update				= 801
        ///		RND_BAException_Delete				= 802
        ///		RND_BAException_Find				= 803
        ///		RND_BAException_GeneratePage		= 804
        ///		RND_BAException_GetPage				= 805
        ///		RND_BAException_GetPageCollection	= 806
        /// <!-- Controles de páginas (c)Generador de Páginas -->
        ///		C_BAException						= Errores de negocio en Controles
        /// <!-- Definiciones adicionales de parámetros -->
        ///		MD_BAException						= Errores de negocio en definiciones adiconales
        ///		MD_BAException_insertAdminParam		= 900
        ///		MD_BAException_removeAdminParam		= 901
        ///		MD_BAException_modifyAdminParam		= 902
        ///		MD_BAException_getAdminParam		= 903
        ///
        /// * Bloque de Manejo de Excepciones para Reglas de Negocio  
        ///	 	Desde 400 hasta 449
        ///		e419 400 El sitio de publicación ya existe con este nombre {0}
        ///		e419 401 El sitio de publicación ya existe con esta ruta {0}
        ///		e419 402 No se ha encontrado el sitio de publicación con el nombre {0}
        ///		e421 403 No se ha encontrado el sitio WEB con el nombre {0}
        ///		e421 404 La página raiz para el sitio no es válida {0}
        ///
        ///	 * Bloque de Manejo de Excepciones para Entremos de Datos (Ver Data Layer)
        ///	 	Desde 500 hasta 580
        ///
        /// * Bloque de Manejo de Excepciones para Entremos de Organización (Ver Organization Layerr)
        ///	 	Desde  581 hasta 640 
        ///
        /// * Bloque de Manejo de Excepciones para la parte de ObjectData de UI Manejadas en PresentationBP
        ///		Desde 641 hasta 683
        ///
        ///
        /// 2. Los labels de error deben empezar por la letra e porque los
        /// conversores no reemplazan los quemados al querer generar los .js de lenguaje
        /// 3. No ubicar ningún error por debajo de 56 ya que están en conflicto con los defParam
        /// 
        /// </summary>
        public int idError;
        /// <summary>
        /// Backing value for codError. It holds the ENumberError passed to a constructor as an int,
        /// or the serialized codError entry, and is 0 when no code was given.
        /// </summary>
        private int CodError;

        /// <summary>
        /// Set only by the constructor that takes a paramError string. ParamError turns a null here
        /// into an empty string on first read, and the field is not serialized.
        /// </summary>
        private string paramError;


        /// <summary>
        /// Enumeración que indica el prefijo de las excepciones.
        /// Significa la capa a la cual pertenece, una capa más el respectivo
        /// número del error y se tiene un error único.
        /// </summary>
        public enum EPrefix
        {
            /// <summary>
            /// Each layer has a fixed number from 10 upward, and 14 has no member, so the values
            /// are not contiguous. Changing an existing number changes how errors from that layer
            /// are identified.
            /// </summary>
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
            /// <summary>
            /// This prefix represents exceptions from the QueryForms extension in .QUERIES
            /// </summary>
            QueryFoms = 50,
            /// <summary>
            /// Has no explicit value, so it takes one more than QueryFoms: 51.
            /// </summary>
            BAD_REQUEST,
        }

        /// <summary>
        /// Enumeration for errors.
        /// </summary>
        public enum ENumberError
        {
            /// <summary>
            /// Each eNNN member carries its own number as its value, so e118 converts to 118. The
            /// ranges have gaps (no e140 to e175, no e424, e447 or e449), and an int cast back from
            /// a missing number gives an undefined member.
            /// </summary>
            e118 = 118,
            e119 = 119,
            e120 = 120,
            e121 = 121,
            e122 = 122,
            e123 = 123,
            e124 = 124,
            e125 = 125,
            e126 = 126,
            e127 = 127,
            e128 = 128,
            e129 = 129,
            e130 = 130,
            e131 = 131,
            e132 = 132,
            e133 = 133,
            e134 = 134,
            e135 = 135,
            e136 = 136,
            e137 = 137,
            e138 = 138,
            e139 = 139,

            e176 = 176,
            e177 = 177,
            e178 = 178,
            e179 = 179,
            e180 = 180,
            e181 = 181,
            e182 = 182,
            e183 = 183,
            e184 = 184,
            e185 = 185,
            e186 = 186,
            e187 = 187,
            e188 = 188,
            e189 = 189,

            e190 = 190,
            e191 = 191,
            e192 = 192,
            e193 = 193,
            e194 = 194,
            e195 = 195,
            e196 = 196,
            e197 = 197,
            e198 = 198,
            e199 = 199,

            e200 = 200,
            e201 = 201,
            e202 = 202,
            e203 = 203,
            e204 = 204,
            e205 = 205,
            e206 = 206,
            e207 = 207,
            e208 = 208,
            e209 = 209,
            /// <summary>
            /// Codes go straight from e209 to e300; nothing in 210 to 299 is defined.
            /// </summary>
            e300 = 300,
            e301 = 301,
            e302 = 302,
            e303 = 303,
            e304 = 304,
            e305 = 305,
            e306 = 306,
            e307 = 307,
            e308 = 308,
            e309 = 309,
            e310 = 310,
            e311 = 311,
            e312 = 312,
            e313 = 313,
            e314 = 314,
            e315 = 315,
            e316 = 316,
            e317 = 317,
            e318 = 318,
            e319 = 319,
            e320 = 320,
            e321 = 321,
            e322 = 322,
            e323 = 323,
            e324 = 324,
            e325 = 325,
            e326 = 326,
            e327 = 327,
            e328 = 328,
            e329 = 329,
            e330 = 330,
            e331 = 331,
            e332 = 332,
            e333 = 333,
            e334 = 334,
            e335 = 335,
            e336 = 336,
            e337 = 337,
            e338 = 338,
            e339 = 339,
            e340 = 340,
            e341 = 341,
            e342 = 342,
            e343 = 343,
            e344 = 344,
            e345 = 345,
            e346 = 346,
            e347 = 347,
            e348 = 348,
            e349 = 349,
            e350 = 350,
            e351 = 351,
            e352 = 352,
            e353 = 353,
            e354 = 354,
            e355 = 355,
            e356 = 356,
            e357 = 357,
            e358 = 358,
            e359 = 359,
            e360 = 360,
            e361 = 361,
            e362 = 362,
            e363 = 363,
            e364 = 364,
            e365 = 365,
            e366 = 366,
            e367 = 367,
            e368 = 368,
            e369 = 369,
            e370 = 370,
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
            e381 = 381,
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
            e392 = 392,
            e393 = 393,
            e394 = 394,
            e395 = 395,
            e396 = 396,
            e397 = 397,
            e398 = 398,
            e400 = 400,
            e401 = 401,
            e402 = 402,
            e403 = 403,
            e404 = 404,
            e405 = 405,
            e406 = 406,
            e407 = 407,
            e408 = 408,
            e409 = 409,
            e410 = 410,
            e411 = 411,
            e412 = 412,
            e413 = 413,
            e414 = 414,
            e415 = 415,
            e416 = 416,
            e417 = 417,
            e418 = 418,
            e419 = 419,
            e420 = 420,
            e421 = 421,
            e422 = 422,
            e423 = 423,
            e425 = 425,
            e426 = 426,
            e427 = 427,
            e428 = 428,
            e429 = 429,
            e430 = 430,
            e431 = 431,
            e432 = 432,
            e433 = 433,
            e434 = 434,
            e435 = 435,
            e436 = 436,
            e437 = 437,
            e438 = 438,
            e439 = 439,
            e440 = 440,
            e441 = 441,
            e442 = 442,
            e443 = 443,
            e444 = 444,
            e445 = 445,
            e446 = 446,
            e448 = 448,
            e450 = 450,
            e451 = 451,
            e452 = 452,
            e453 = 453,
            e454 = 454,
            e455 = 455,
            e456 = 456,
            e457 = 457,
            e458 = 458,
            e459 = 459,
            e460 = 460,
            e461 = 461,
            e462 = 462,
            e463 = 463,
            e464 = 464,
            e465 = 465,
            e466 = 466,
            e467 = 467,
            e468 = 468,
            e469 = 469,
            e470 = 470,
            e471 = 471,
            e472 = 472,
            e473 = 473,
            e474 = 474,
            e475 = 475,
            e476 = 476,
            e477 = 477,
            e478 = 478,
            e479 = 479,
            e480 = 480,
            e481 = 481,
            e482 = 482,
            e483 = 483,
            e484 = 484,
            e485 = 485,
            e486 = 486,
            e487 = 487,
            e488 = 488,

            /// <summary>
            /// e489 to e498 are not defined; the list resumes at 499.
            /// </summary>
            e499 = 499,
            e500 = 500,
            e501 = 501,
            e502 = 502,
            e503 = 503,
            e504 = 504,
            e505 = 505,
            e506 = 506,
            e507 = 507,
            e508 = 508,
            e509 = 509,
            e510 = 510,
            e511 = 511,
            e512 = 512,
            e513 = 513,
            e514 = 514,
            e515 = 515,
            e516 = 516,


            /// <summary>
            /// The list jumps from e516 to e717, and e722 is also absent.
            /// </summary>
            e717 = 717,
            e718 = 718,
            e719 = 719,
            e720 = 720,
            e721 = 721,
            e723 = 723,
            e724 = 724,
            e725 = 725,
            e726 = 726,
            e727 = 727,
            e728 = 728,
            e729 = 729,
            e730 = 730,
            e731 = 731,
            e732 = 732,
            e733 = 733,
            e734 = 734,
            e735 = 735,
            e736 = 736,
            e737 = 737,
            e738 = 738,
            e739 = 739,

            e751 = 751,
            e752 = 752,
            e753 = 753,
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
            // 780-796 are reserved for Recovering Password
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
            e871 = 871,
            e872 = 872,
            e873 = 873,
            e874 = 874,
            e875 = 875,
            e876 = 876,
            e877 = 877,
            e878 = 878,
            e879 = 879,
            e880 = 880,
            /// <summary>
            /// e881 to e889 are not defined.
            /// </summary>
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
            /// Suffixed names still keep the digits of their prefix as their value, e.g.
            /// e902_ActivityAlreadyprocessed is 902.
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
            /// Nothing between e923 and e1110 is defined, and e1112 is absent.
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
            e1128 = 1128,
            e1129 = 1129,
            e1130 = 1130,
            e1131 = 1131,
            e1132 = 1132,
            e1133 = 1133,
            e1134 = 1134,
            e1135 = 1135,
            e1136 = 1136,
            e1137 = 1137,
            e1138 = 1138,
            e1139 = 1139,

            // QueryForms errors (used in .QUERIES)
            e1140 = 1140,
            e1141 = 1141,
            e1142 = 1142,
            e1143 = 1143,

            e1144 = 1144,
            e1145 = 1145,
            e1146 = 1146,
            e1147 = 1147,
            e1148 = 1148,

            e1149 = 1149,
            e1150 = 1150,
            e1151 = 1151,
            e1152 = 1152,
            e1153 = 1153,
            e1154 = 1154,
            e1155 = 1155,
            e1156 = 1156,
            e1157 = 1157,
            e1158 = 1158,
            e1159 = 1159,

            e1160 = 1160,
            e1161 = 1161,
            e1162 = 1162,
            e1163 = 1163,
            e1164 = 1164,
            e1165 = 1165,
            e1166 = 1166,
            e1167 = 1167,
            e1168 = 1168,
            e1169 = 1169,

            // Images to Base64
            // Card Added on Conversion Tools
            e3001 = 3001,
            e3002 = 3002,
            e3003 = 3003,
            e3004 = 3004,
            e3005 = 3005,

            // Upgrade Assistant
            e4001 = 4001,
            e4002 = 4002,

            /// <summary>
            /// This member is declared before e11501, so the implicit counter continues from
            /// e11501. Every named member below takes the next integer: CRemoteCache_WebEmpty is
            /// 11502, CRemoteCache_ProjEmpty 11503 and so on. Inserting, removing or reordering any
            /// name below renumbers all names after it and changes the codError they produce.
            /// </summary>
            e11551 = 11551,

            // USer Importer
            e11501 = 11501,

            // Named codes the cache part (050) throws
            CRemoteCache_WebEmpty, CRemoteCache_ProjEmpty, AUTHENTICATOR_MACHINE_NO_INTHEPOOL,

            // Named codes the log part (048) throws
            DB_QUERYNOTEXECUTED, E_MSSQL, ErrorRecordAlreadyExist, DataAccessErrorInQuery, icrr_InsertReplicationErrorDup,
            USER_PREVIOUS_LOGIN_NOT_EXISTS, CE_LOGFACTORY_UNKNOWN_LOG, CE_LOGMANAGER_NO_LOG_TRANSACTION,
            CE_LOGMANAGER_NO_LOG_COMMIT, CE_LOGMANAGER_LOG_NOT_WRITED, CE_LOGMANAGER_LOG_ALREADY_WRITED,

            // Named codes the content manager part (090) throws
            ecmFileOperationError, ErrorInClientLibrary, ERROR_ECM_DATA_TYPE_NOT_SUPPORTED, eDbException,

            // Named codes the resources part (010) throws
            ErrorGenerandoRecursosBD, NUMBERERRORDALANGUAGE, NUMBERERRORDAENTITY, ATTRIBUTE_NO_EXIST, LocalizedAttributeDoesntExist, ERROR_VALIDATING_CULTURE,

            // Named codes the component library part (009) throws
            COULD_NOT_GENERATE_RULE_CONTEXT, METHOD_NOT_FOUND_IN_RULE_CONTEXT, LIBRARY_RULE_VALIDATION_EXCEPTION, VALIDATION_EXCEPTION,

            // Named codes the organization part (101) throws
            VALIDATION_ERROR, ERR_CANT_RETRIVE, NUM_ERROR, userDoesNotHaveTheOrg, NumberError_UserMgrDelegateLoop,

            // Named codes the rules part (081) throws
            eRuleFailedEvaluation, eRuleFailedExecution, E_EVAL_RULE_ERROR, INVALID_DEFINITION_USE, KEY_NOT_IN_VOCABULARY, DEFINITION_NOT_FOUND,
            E_FUNCTION_NOT_FOUND, OPERATOR_NOT_IMPLEMENTED, EXPRESSION_NOT_SUPPORTED, MAILER_UNKNOW_SEND,

            // Named codes the work portal part (078) throws
            EX_WP_INTERNAL_FIELD_IS_NOT_SUPPORTED, eCWPPropertyDoesNotExist,

            // Named codes the entity manager part (035) throws
            ATTRIBUTE_DOESNOT_EXIST, BAEntityDataNotFound, BAEntityNoColumns, BAInvalidKey, BAKeyDuplicated, BadParameters,
            CANNOT_CHANGE_ENTITY_DB, CEM_INVALID_FACT_INT, CEM_INVALID_FACT_INT_RIGHT, CEM_INVALID_FACT_KEYTYPE_LEFT,
            CEM_INVALID_FACT_KEYTYPE_RIGHT, CEM_INVALID_FACT_SOURCE, CEM_INVALID_FACT_SOURCE_ALREADY_SS,
            CEM_INVALID_FACT_SOURCE_MM, CEM_INVALID_FACT_SOURCE_SS, CEM_INVALID_FACT_SOURCE_TYPE, CE_REPLICATIONNOTFOUND,
            CEntityDA_Administrable, CEntityDA_RecordNotFound, CEntityDA_TooManyRecords, CEntityMD_Administrable,
            CEntityMD_AlreadyDeleted, CEntityMD_AttributeNameAlreadyInUseInFact, CEntityMD_AttributeNotFound,
            CEntityMD_FactNameAlreadyInUseInAttribute, CEntityMD_FactNotFound, CEntityMD_FactNotUnique,
            CEntityMD_IndexAttributesNotUniqueValues, CEntityMD_IndexNotUnique, CEntityMD_InvalidColumnDataType,
            CEntityMD_KeyAttribNull, CEntityMD_KeyAttribRepeated, CEntityMD_MasterContentType, CEntityMD_MetadataDef,
            CEntityMD_MetadataNotFound, CEntityMD_NoCompositeKey, CEntityMD_NoIdName, CEntityMD_NotUniqueName,
            CEntityMD_TypeLength, CEntityMngr_DataNotFound, CEntityMngr_KeyAttrib, CEntityMngr_NoKey, CEntityMngr_NoValuePair,
            CEntityMngr_NullKeyAttrib, CEntityNoKey, CEntity_AppDelete, CEntity_CannotUpdate, CEntity_CanntAdd,
            CEntity_CanntDelete, CEntity_CantAssignUnicode, CEntity_ClosedDelete, CEntity_ClosedUpdate, CEntity_DeleteReferenced,
            CEntity_DisabledForbidden, CEntity_Integrity, CEntity_KeyColNull, CEntity_KeyDuplicated, CEntity_KeyForbidden,
            CEntity_NoKey, CEntity_NotMetadata, CEntity_RetrieveValue, CEntity_SingleFact, CEntity_UpdateNotReferenced,
            CUser_CannotEnabled, CUser_CannotEnabledGDPR,
            CannotCreateEntityWithEmptyBizkeyTheVirtualizedEntitiesMustHaveNonEmptyBizkey,
            CannotCreateNewEntityWithDuplicatedUniqueKey, ClosedItemsTableAlreadyExists, EM_ENTITY_KEY_COL_NULL,
            ENUMBERERROR_SOURCE_INCORRECT_DEFINITION, ERR_ADD_REPLICATION, ERR_ENTITY_DOESNT_EXIST, ERR_GETALL_REPS,
            ERR_GET_REPS_FOR_RUNNING, ERR_GET_REP_ENTITIES, ERR_UPDATE_NEXTRUNTIME, ERR_UPDATE_REPLICATION,
            ERR_UPDATE_REPLICATION_NEXTRUNTIME, EXTERNAL_ENTITY_RETREIVE, EntityAddedButIdIsUnknown, EntityAlreadyExists,
            EntityClassUnknown, EntityDataDataNotFound, EntityDataKeyDuplicated, EntityMDFactNotFound,
            EntityMDHashTableElementNotFound, EntityNoAttribToInsert, EntityNoRowIdentityDefined, EntityNotAdministrable,
            ErrorByDataNoRowsExists, ErrorByKeyDuplicate, ExternalEntityCannotFindItemForInstance, FACT_MULTIPLE_METADATA,
            FACT_MULTIPLE_METADATA_NOT_FOUND, FileUploadRecord_FileTooBig, FileUploadRecord_SecurityThreat,
            GEN_ERROR_CANNOT_CHANGE_TYPE, HashAdd, HashFactNotFound, HashMDAdd, HashMDRemove, HashRemove, INVALID_SETXPATH,
            IdentityValueUnknown, IllegalEntityTypeChange, InvalidAttribute_Value_Type, ListAlreadyExists,
            ListEntityNotFoundInList, ListEntityNotSet, ListFactInvalid, ListGetDataTable, ListIDsInvalid, ListInvalidAdd,
            ListNotEditable, ListNotSet, NameUsedAlready, RIGHT_ENTITY_MULTIPLE, RIGHT_ENTITY_NOT_FOUND,
            RIGHT_ENTITY_NO_SPECIFIED, ReplicationDeleted, ReplicationDuplicated, SINGLESINGLE_NO_CHILD,
            TableTypeChangeIsForbidden, VIRTUAL_ENTITY_NOT_EXIST, VIRTUAL_ENTITY_NO_ASSEMBLY, VIRTUAL_ENTITY_NO_CLASS,
            VIRTUAL_ENTITY_NO_PROVIDER, VIRTUAL_PROVIDER_NOT_EXIST, VIRTUAL_PROVIDER_NOT_METADATA, VIRTUAL_PROVIDER_NO_ASSEMBLY,
            VIRTUAL_PROVIDER_NO_CLASS, attributeMDMaxLength, eCEntityAssemblyNameNotSpecified, eCEntityAssemblyNotFound,
            eCEntityDoesNotImplementEntityVirtualization, eCEntityDoesNotImplementProviderVirtualization,
            eCEntityDoesNotImplementReplicationEntVirtualization, eCEntityDoesNotLoad, eCEntityDoesNotLoadAss,
            eCEntityExternalSrcError, eCEntityGeneric, eCEntityIncompleteData, eCEntityInstantiationWithoutOperationCache,
            eCEntityInvalidAssembly, eCEntityTableMgr_AttrNotFound, eCEntityTableMgr_GetDataTable, eCEntityTableMgr_GetDataTable2,
            eCEntityTableMgr_GetDataTable3, eCEntityTableMgr_InvalidValueVirtualFilter, eCEntityTableMgr_ParsingError,
            eCEntityTableMgr_UnexpectedError, eCEntityTableMgr_UnsupportedOperationFilter, eCannotAddAttrib, eCannotDelAttrib,
            eEntityTypeError, eExternalProviderExceptionVirtualization, eInvalidAttributeAccess, eT203, eT204, eT205,
            errEntityAttributeIsNull, errEntityCannotManipulate, errEntityManagerEntityNotSupported, errExecCommandFailed,
            errUnableLoadEntSchema, iAttributeNotFound, iBizKeyAttribsNull, iEntityValueError, iInternalCacheKeyNull,

            // Named codes the scheduler part (047) throws
            AddJobData, AddJobDataNoData, CJOBMGR_INVALID_PARAM, CJOBMGR_JOB_EXISTS, CJobSch_Duplicated, CJobSch_NotFound,
            CJobStep_Duplicated, CJobStep_NotFound, CSchDaCannotGetJob, Cancel_AwiExec_On_Closed_Cases, Cancel_Job_On_Closed_Cases,
            DATABASE_EXCEPTION, DeleteJob, Delete_AwiExec_On_Closed_Cases, E_GETSCHEDULER_ASYNCHTRIGGER_ERROR,
            EmailIntegration_BackgroundJobCouldNotBePersisted, Escalation_CouldNotDeleteCaseResources, Escalation_ExceptionWhileMovingCase,
            GetJob, GetJobExecutionLogs, GetJobIdByName, GetJobScheduleIDs, GetJobSchedules, GetJobStepIDs, GetJobSteps, GetJobTypeInfo,
            GetJobsForRunning, Job_Error_Delete, MarkJobAsDeleted, MarkJobsAsDeleted, NotSpecified, Operation_ExceptionOnDatabase,
            PersistencyException_BackgroundJobCouldNotBePersisted, RecurringJobTimeLessThanCero, Replication_BackgroundJobCouldNotBePersisted,
            SCHEDULER_EXEC_SCHEDULER_DELETED, SQL_EXCEPTION, Scheduler_AssignationLog_DeleteNotActivator, Scheduler_CloseError_Delete_Table,
            Scheduler_CloseError_WorkItem, Scheduler_DB_Error, Scheduler_DB_Error_DeleteCancelWorkitemsByEventsBasedExc,
            Scheduler_Delete_Process_Task, Scheduler_GetJobs_Error, Scheduler_TimeRange_Error, UnknownError, UpdateJobNextRunTime,
            Wf_ExceptionFinishingWorkflow, cEXCINVALIDCJOB, cEXCINVALIDJOBID, cEXCJOBALREADYDELETED, cEXCJOBDEFINITIONERROR, cEXCJOBNOTFOUND,
            eCatalog, eJobSchHashtable_NoAddDirect, eJobSchHashtable_NoDelDirect, eJobSchHashtable_NotFound, eJobStepsHachTable_NoAddDirect,
            eJobStepsHachTable_NoDelDirect, eJobStepsHachTable_NotFound, eMetadataSQLError, eOAuthCleaning, eOAuthCleaningDelete,
            eReplicationProcessSQLProblem, eSchedulerConfigSQLProblem, eSchedulerExecutionFailed,

            // Named codes the interop part (039) throws
            CouldNotSerializeObject, INTEROP_WSDL_NOTFOUND, INTEROP_WSDL_WSNOTWORKING, INTEROP_WS_TIMEOUT, MethodNotFound,
            NullWSParameterNullType, SoapClientNotFound, TooManyFunctionCalls, eDataProcessingError,
            // Named codes the authentication part (100) throws
            ERROR_NOT_AUTHENTICATED, ERROR_USER_NOT_FOUND, ERROR_USER_IS_NOT_ENABLE, ERROR_AUTHENTICATION_USER_NOT_FOUND_IN_PRIRENOR,
            ERROR_AUTHENTICATION_MULTIPLE_USERS_WITH_THE_SAME_EMAIL, ERROR_AUTHENTICATION_FEDERATE_HTTP_HEADERS_HAVE_BEEN_SENT,
            userNotFoundException, userNotEnabled, CannotExtractDomain, cArchetypeDA_AddArchetype,

            // Named codes the query engine part (096) throws
            aeSQLExecuteErr, CannotConvertProperty, CubeNotFound, CWorkItemQueryInvalidPath, CWorkItemQueryPathEndCannotBeFact,
            eBAIUnableToAddLoginLikeClause, eConditionViolatedParameter, emUnknownConditionColumn, eSaveErrorInAppLog, GeneralException,
            InvalidArgumentException, NO_ADD_IN_DIRECT_EACH_ELEMENT, NO_SUPPORTED_DB_VERSION, NoIdentity, NOT_FOUND_QUERYIN_PARAM,
            ONLY_CQUERYPARAM_TYPE, QueryException, UnknownAggregateFunction, WIQueryTooComplexError, WiQueryTooComplex,

            // Named codes the workflow engine part (017) throws
            Historical_Queries_Error,
            AccessingTablesDatabaseErrorOccurred, APPLICATION_DOES_NOT_EXISTS, asynchWorkitemError, BAEInterfaceException,
            ConventionConfigBD, CProcessDefMgr_NoCategories, CProcessDefMgr_NotExistsClass, CProcessDefMgr_NotExistsClass2,
            CProcessDefMgr_NoWorkflowClasses, CProcessDefMgr_ProcessNotDef, CustomMessage, CWaAsynchWorkitemTimeout,
            CXsCompensationException, DASqlError, DatabaseUnknown, DataServiceConsultFailiture, DAtgetSubProcessMappings,
            eDATABASE_ERROR, EgeneralDatabase, eMultiInstanceLoopCardinalityCountDifference, eMultiInstancesOnlyValid,
            eMultipleFirstEntityInScopeIsLock, ERR_CASE_GETACCESS, ERR_EXCEPTION_CREATING_SUBPROCESS,
            ERR_NO_FUNCTIONAL_AREA_FOUND, ERR_NO_PROCESS_FOUND, ERR_UPDATING_INFO_ON_PROCESS, ERR_USER_NOT_EXIST_CASEACCESS,
            ERR_WFE_DATA_ACCESS, errAsynchExecution, ERROR_DATABASE, ErrorReading, ErrorWFE_MODULES_NotFoundProcIDFromModule,
            ErrProcessNotCreated, ErrProcessNotExist, ErrProcessNotExistsDef, ErrProcessNotExWithRad, errUnknownException,
            eSQLExecutingQuery, ExceptionProcessNoValidTransition, ExeptionInterfaceResponse, ExeptionInterfaceResponseError,
            EXPIREDWORKITEM, FatalSystemErr, IMPLEMENTSINTERFACEERROR, INVALID_LOOP_CARDINALITY_FOR_COUNT_XPATH,
            INVALID_LOOP_CARDINALITY_FOR_FILTERED_XPATH, invalidParameter, LOADTPASSEMBLYERROR, MemberRequired,
            MESSAGING_ERROR_SENDING_MESSAGE, MESSAGING_TEMPLATE_NOT_FOUND, NO_ENOUGH_LICENSES, NotFound,
            ObjectBrowserPathItemNotFoundError, ParamFlagNotFound, REGISTERTPEVENTLISTENERERROR, RUN_DB_ERROR_DELETING,
            RUN_DB_ERROR_INSERTING, RUN_DB_ERROR_SELECTING, RUN_DB_ERROR_UPDATING, RUN_TASK_INSTANCE_ALREADY_CLOSED,
            Sap_abap_exception, Sap_System_Exception, select_query_exception, UNLOADTPASSEMBLYERROR, USER_NOT_EXISTS,
            USERMAILVALIDATION, vlActivityValidation, WebServiceException, WF_NO_CATEGORY, WF_NO_CONFIGURATION, WF_NO_START_TASK,
            WF_NOT_EXISTS_TASKID, WFE_InvalidPlanState, XmlResponseContainsError,
            /// <summary>
            /// Names added at the very end of the enum keep every existing value; names added
            /// anywhere above shift all later ones.
            /// </summary>
            PROC_EXCEPTION, INVALID_TASKDEFINITION,
            // Named codes the SOA part (034) throws
            soa_invalid_String_XmlException, soa_couldnt_instantiate_CEntityFactory, SOAExceptionQueryXmlDocumentIsNotCorrect, cEntityXsdDocumentNull,
            // Named codes the util part (075) throws
            NewProcessFromRule, EntityAttribMultipleResults, InvalidSetXpathCaseInfo, SOAMethodError, PersonalInformationError,
            // Named codes the scheduler service part (041) throws
            ERROR_AT_SCHEDULER_STARTUP,
            // The workflow engine's (017) case start failure
            WFProcessStartError,
            // Named codes the render part (049) throws
            erGeneral, erCodError, eItemNotFoundInMagicForm, INVALID_RULE, CEntityMagicForm_ErrorEntityRendering_packaged,
            CEntityMagicForm_ErrorRenderingFieldDisabled_packaged, CreateCaseError, ExecuteRuleError, INVALID_XPATH,
            RenderGenericError_FormDesigner, UnDefinedFrm, UnknowMagicFormException, cCMagicForm_SerializeScopeData,
            eFormRecursiveFound, eGenericUserError, erNone,
            // Named codes the jQuery render part (031) throws
            BPM_Render_Error, CPAL_ErrorInRuleNode, CommandTimeOut, InvalidUserAttributeFormat, BondariesOfUsers, ERR_USER_CUSTOMIZED,
            // Named codes the web services part (072) throws
            CREATE_EXCEL_TEMPLATE, DuplicatedQueryName, ENTITY_UPLOAD_INVALID_ENV, ENTITY_UPLOAD_INVALID_FILE_FORMAT, ENTITY_UPLOAD_INVALID_SHEET_NAME, EXCEL_INVALID_FILE, EXCEL_INVALID_TEMPLATE, GENERAL_XML, INVALID_ENTITY_EXCEL_FILE, NO_REASSIGN_DISABLED_USER, NoMultilanguageResourcesFoundForCurrentCulture,
            // Named code the XML render part (064) throws
            RenderException,
            // Named codes the analysis UI part (046) throws
            DCT_ERR_NOSOLVINGCOLUMN, DATAANALYZER_FIELDLIST_INVALID, DATAANALYZER_SELECT_NO_COLUMNNAMES, DATAANALYZER_FIELDLIST_RELATION_NOT_PERMITTED
        }



        /// <summary>
        /// called when machine is initialized the code for recording the instance where
        /// the exception was thrown.
        /// </summary>
        private void InitializeEnvironmentInformation()
        {
            // The whole capture sits in one try block whose catch swallows every exception, so no
            // constructor fails here. The steps run in order, and fields set before a failing step
            // keep their values. For example, if WindowsIdentity.GetCurrent throws, machineName is
            // set while windowsIdentity, appDomainName and threadIdentity stay null.
            try
            {

                machineName = Environment.MachineName;
                // GetCurrent returns the identity of the process or of the impersonated thread
                // token, not Thread.CurrentPrincipal.
                windowsIdentity = WindowsIdentity.GetCurrent().Name;
                appDomainName = AppDomain.CurrentDomain.FriendlyName;

                //Retrieve thread principal
                string principal = Authentication.AuthenticationTools.GetDomainAndUsernameFromPrincipal(Thread.CurrentPrincipal);

                threadIdentity = principal ?? String.Empty;
            }
            catch
            {
                //If any error occurss, just do nothing. It is not critical in this moment
            }

        }

        #region Constructors
        /// <summary>
        /// Constructor for the class.
        /// </summary>
        public BaseApplicationException() :
            base()
        {
            // Leaves CodError at 0 and the message at the ApplicationException default; only the
            // environment record is taken.
            InitializeEnvironmentInformation();
        }

        /// <summary>
        /// Constructor for prirenor exceptions
        /// </summary>
        /// <param name="idError">Unique code for this particular error</param>
        /// <param name="message">Message for this error</param>
        public BaseApplicationException(ENumberError idError, string message)
            : base(message)
        {
            // Convert.ToInt32 on the enum yields its underlying value: ENumberError.e764 gives
            // 764, CRemoteCache_WebEmpty gives 11502.
            this.CodError = Convert.ToInt32(idError);
            // Runs after base(message) and after the code is stored; a failure inside it is
            // caught, so CodError is kept either way.
            InitializeEnvironmentInformation();

        }

        /// <summary>
        /// Same as the two-argument constructor but also keeps paramError; passing null leaves
        /// ParamError reading as an empty string.
        /// </summary>
        public BaseApplicationException(ENumberError idError, string message, string paramError)
            : base(message)
        {
            this.CodError = Convert.ToInt32(idError);
            this.paramError = paramError;
            InitializeEnvironmentInformation();

        }

        /// <summary>
        /// Constructor for prirenor exceptions with Inner exceptions
        /// </summary>
        /// <param name="idError">Unique code for this particular error</param>
        /// <param name="message">Message for this error</param>
        /// <param name="inner">Inner exception</param>
        public BaseApplicationException(ENumberError idError, string message, Exception inner)
            : base(message, inner)
        {
            // The base keeps inner as InnerException, and the base GetObjectData serializes it.
            this.CodError = Convert.ToInt32(idError);
            InitializeEnvironmentInformation();
        }

        /// <summary>
        /// The formatter calls this during deserialization. base(info, context) first restores the
        /// message, inner exception and other Exception data, then the custom fields are read under
        /// the names GetObjectData writes. InitializeEnvironmentInformation is not called, so the
        /// values describe where the exception was first created, not where it is read.
        /// </summary>
        protected BaseApplicationException(SerializationInfo info,
                               StreamingContext context) :
                               base(info, context)
        {
            // GetString, GetDateTime and GetValue throw SerializationException when a key is
            // missing, so these six entries must be in the stream, unlike codError.
            machineName = info.GetString("machineName");
            createdDateTime = info.GetDateTime("createdDateTime");
            appDomainName = info.GetString("appDomainName");
            threadIdentity = info.GetString("threadIdentity");
            windowsIdentity = info.GetString("windowsIdentity");
            // GetValue returns object, and the cast restores the stored collection. If the stream
            // held null, the field becomes null and AdditionalInformation then returns null.
            additionalInformation = (NameValueCollection)info.GetValue(
                "additionalInformation", typeof(NameValueCollection));
            // codError is read when present; streams written without it keep 0.
            foreach (SerializationEntry entry in info)
            {
                // Matches the exact key name, and Convert.ToInt32 unboxes the int GetObjectData
                // wrote; e.g. a stored 764 sets CodError to 764.
                if (entry.Name == "codError") CodError = Convert.ToInt32(entry.Value);
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The environment getters return whatever was captured or deserialized, which can be null
        /// if capture stopped early.
        /// </summary>
        public string MachineName
        {
            get { return this.machineName; }
        }
        /// <summary>
        /// Local time from DateTime.Now unless the instance was deserialized.
        /// </summary>
        public DateTime CreatedDateTime
        {
            get { return this.createdDateTime; }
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
        /// <summary>
        /// Returns the live collection, not a copy, so entries added through it are kept and
        /// serialized.
        /// </summary>
        public NameValueCollection AdditionalInformation
        {
            get { return additionalInformation; }
        }
        /// <summary>
        /// The public setter lets callers replace the code after construction; GetObjectData writes
        /// whatever value is current at serialization.
        /// </summary>
        public int codError
        {
            get { return this.CodError; }
            set { this.CodError = value; }
        }

        public string ParamError
        {
            get
            {
                // Lazy default: the first read of a null paramError stores an empty string in the
                // field, so every later read returns that same string and the getter never returns
                // null.
                if (this.paramError == null)
                {
                    this.paramError = String.Empty;
                }
                return this.paramError;
            }
        }

        #endregion

        #region ISerializable

        /// <summary>
        /// Under code access security, the demand requires callers up the stack to hold
        /// serialization-formatter permission before the object data is written.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info,
                                  StreamingContext context)
        {
            // Key names here must match the ones the protected constructor reads. Renaming one
            // side makes GetString or GetValue throw on read, except for codError, which would
            // quietly read as 0. Passing typeof(string) lets null fields round-trip as null.
            info.AddValue("machineName", machineName, typeof(string));
            info.AddValue("createdDateTime", createdDateTime);
            info.AddValue("appDomainName", appDomainName, typeof(string));
            info.AddValue("threadIdentity", threadIdentity, typeof(string));
            info.AddValue("windowsIdentity", windowsIdentity, typeof(string));
            // Stored boxed as int. Prefix, idError and paramError are not written, so they come
            // back at their defaults after a round trip.
            info.AddValue("codError", CodError);
            info.AddValue("additionalInformation",
               additionalInformation, typeof(NameValueCollection));
            // Called last to add Exception's own data, such as message, inner exception and stack
            // trace, which base(info, context) reads back.
            base.GetObjectData(info, context);
        }
        #endregion

        /// <summary>
        /// called when machine is initialized the code for recording the instance where
        /// the exception was thrown.
        /// </summary>
        private void InitializeEnvironmentInformation(string m_SClass, string m_SMethod, string m_SNameBussines)
        {
            // Same capture steps and swallow-all catch as the parameterless overload, so a failing
            // step leaves the later fields null.
            try
            {
                machineName = Environment.MachineName;
                windowsIdentity = WindowsIdentity.GetCurrent().Name;
                appDomainName = AppDomain.CurrentDomain.FriendlyName;

                //Retrieve thread principal
                string principal = Authentication.AuthenticationTools.GetDomainAndUsernameFromPrincipal(Thread.CurrentPrincipal);


                threadIdentity = principal ?? String.Empty;
            }
            catch
            {
                //If any error occurss, just do nothing. It is not critical in this moment
            }

        }


        /// <summary>
        /// Compares exact runtime types with ==, so derived types do not match. An
        /// ArgumentNullException checked against typeof(ArgumentException) returns false, unlike an
        /// is check.
        /// </summary>
        public static Boolean isPolicyException(Exception inner, Type exceptionToManage)
        {
            if (exceptionToManage == inner.GetType())
                return true;
            else
                return false;
        }

    }
}
