/*
 * Declares the data-access contracts for archiving: saving and loading case JSON, querying an
 * index, reading a DataSet, marking cases as archived, grouping cases into packages under a
 * maximum size, and validating JSON.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.Archiving.DA.Indexes;

namespace Prirenor.Archiving.DA
{
    internal interface IArchivedPersisterServices
    {
        void Save(string json);

        /// <summary>
        /// The bool result reports the outcome, and the language requires json to be assigned
        /// before any normal return.
        /// </summary>
        bool Load(Guid idcase, out string json);

        bool QueryIndex(ICatalogIndex catalogIndex, int id, out List<string> json);
    }

    public interface ICasesDA
    {
        DataSet GetDataSet();
    }

    internal interface IMarkArchivedCases
    {
        void MarkCases(IEnumerable<CaseInfo> ids);
    }

    internal interface IPackageManager
    {
        /// <summary>
        /// maxPacketSize is the limit passed in to bound each package built from caseInfoList.
        /// </summary>
        List<Package> GetPackages(int maxPacketSize, IEnumerable<CaseInfo> caseInfoList);
    }

    public interface IValidatorServices
    {
        bool Validate(string json);
    }
}
