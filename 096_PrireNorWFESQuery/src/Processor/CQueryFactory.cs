/*
 * Chooses the query processor for a requested query type. getQueryFactory creates one shared
 * factory instance the first time it is needed. getQuery builds a new processor on every call and
 * passes the same authorization, user and culture arguments to each constructor.
 */
using System.Globalization;
using PrireNor.Rules;
using Prirenor.DA;
using Prirenor.Expression;
using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.Resources;

using PrireNor.WFES.Query;

namespace PrireNor.WFES.Query.Processor
{
    class CQueryFactory
    {
        static CQueryFactory reference = null;
        private CQueryFactory() { }

        public static CQueryFactory getQueryFactory()
        {
            // The instance is built on the first call and reused after that, because the private
            // constructor allows no other way to create one.
            if (null == reference)
            {
                reference = new CQueryFactory();
            }
            return reference;
        }

        public IQueryProcessor getQuery(EQueryType queryType, IBLAuthorization oBLAuthorization, CCredential oUser, CultureInfo currentUICulture, CultureInfo currencyCulture)
        {
            IQueryProcessor processor =null;
            switch (queryType)
            {
                case EQueryType.CASES:
                {
                    processor = new CCasesQueryProcessor(oBLAuthorization, oUser, currentUICulture, currencyCulture);
                    break;
                }
                case EQueryType.ANALYSISCASES:
                {
                    processor = new CAnalysisQueryProcessor(oBLAuthorization, oUser, currentUICulture, currencyCulture);
                    break;
                }
                case EQueryType.NEWANALYSISCASES:
                    {
                        processor = new CNewAnalysisQueryProcessor(oBLAuthorization, oUser, currentUICulture, currencyCulture);
                        break;
                    }
                case EQueryType.WORKITEMS:
                {
                    processor = new WorkitemsQueryProcessor(oBLAuthorization, oUser, currentUICulture, currencyCulture);
                    break;
                }

            }
            // An EQueryType value that none of the four cases matches leaves processor null, so
            // the caller receives null instead of an exception.
            return processor;
        }
    }
}
