/*
 * Declares lookup of archived JSON by case Guid or by int id.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.Archiving
{
    internal interface IArchivedSearchServices
    {
        bool Get(Guid idCase, out string jsonCase);

        bool Get(int id, out List<string> json);
    }
}
