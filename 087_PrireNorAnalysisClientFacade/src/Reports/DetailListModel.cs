/*
 * Pairs a clause string with the list of QueryParam values that go with it.
 */
namespace PrireNor.Analysis.ClientFacade.Reports
{
    using System.Collections.Generic;

    internal class DetailListModel
    {
        public string Clause
        {
            get;
            set;
        }

        public List<QueryParam> Params
        {
            get;
            set;
        }
    }
}
