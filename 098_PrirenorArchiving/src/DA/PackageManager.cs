/*
 * Splits a sequence of cases, in the order given, into packages. A package is closed when it
 * reaches the case limit, or when its summed work items exceed fifty times that limit.
 */
using System.Collections.Generic;

namespace Prirenor.Archiving.DA
{
    internal class PackageManager : IPackageManager
    {
        private const int MinimumSupportedSize = 1;
        private const int MaximumSupportedSize = 1000;

        public List<Package> GetPackages(int maxPacketSize, IEnumerable<CaseInfo> caseInfoList)
        {
            return CreateListPackages(maxPacketSize, caseInfoList);
        }

        private static List<Package> CreateListPackages(int maxPacketSize, IEnumerable<CaseInfo> caseInfoList)
        {
            CheckParameters(maxPacketSize);

            var packageList = new List<Package>();
            var package = new Package();
            var count = 0;
            var processedWorkItems = 0;
            // With a maxPacketSize of 10, for example, a package may hold up to 500 work items
            // before it is closed early.
            var maxAcceptedWorkItems = maxPacketSize * 50;

            foreach (var caseInfo in caseInfoList)
            {
                package.Add(caseInfo);
                processedWorkItems += caseInfo.NumWorkitems;

                // The case that crosses either limit stays in the current package, so a package
                // can go over maxAcceptedWorkItems. With a limit of 500, cases of 300 and 250
                // items close one package holding 550.
                if (++count >= maxPacketSize || processedWorkItems > maxAcceptedWorkItems)
                {
                    packageList.Add(package);
                    package = new Package();
                    count = 0;
                    processedWorkItems = 0;
                }
            }

            // Adds the trailing partial package. An empty input yields an empty list.
            if (package.Count() > 0)
            {
                packageList.Add(package);
            }

            return packageList;
        }

        /// <summary>
        /// Only sizes from 1 to 1000 pass; any other value throws before a case is read.
        /// </summary>
        private static void CheckParameters(int maxPacketSize)
        {
            if (maxPacketSize < MinimumSupportedSize)
            {
                throw new System.ArgumentOutOfRangeException(string.Format("The PackageSize can not be under ({0}) cases", MinimumSupportedSize));
            }

            if (maxPacketSize > MaximumSupportedSize)
            {
                throw new System.ArgumentOutOfRangeException(string.Format("The PackageSize can not be over ({0}) cases", MaximumSupportedSize));
            }
        }
    }
}
