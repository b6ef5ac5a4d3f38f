using System;
using System.Collections.Generic;

namespace PrireNor.Analysis.ClientFacade.PublicServices
{
    /// <summary>
    ///     Utilidad para comprobar las rutas de acceso a las definiciones de dimensiones
    /// </summary>
    internal class DimensionPathUtil
    {
        /// <summary>
        ///     Parsea una cadena de la ruta de acceso a la dimension
        /// </summary>
        /// <param name="path">
        ///     Ruta de acceso para parsear
        /// </param>
        public DimensionPathModel ParseDimensionPath(string path)
        {
            // The path is read as table.fk.pk.table, and each hop shares its destination table
            // with the origin of the next one. Example: "A.f.p.B.attr" gives one hop A to B with
            // attribute "attr". "A.f.p.B.g.q.C" gives two hops, A to B and B to C, with no
            // attribute.
            var sections = path.Split('.');

            if (sections.Length < 5)
            {
                throw new Exception($"Incorrect dimension path: '{path}'.");
            }

            var result = new DimensionPathModel();
            result.PathList = new List<DimensionPathLevelModel>();
            int last;
            for (last = 0; last + 3 < sections.Length; last += 3)
            {
                var pathLevel = new DimensionPathLevelModel();
                pathLevel.OrigTableName = sections[last];
                pathLevel.OrigTableForeignKey = sections[last + 1];
                pathLevel.DestTablePrimaryKey = sections[last + 2];
                pathLevel.DestTableName = sections[last + 3];
                result.PathList.Add(pathLevel);
                result.SourceEntityTable = sections[last + 3];
            }

            // At most one trailing section is taken as the attribute name; anything after it is
            // ignored.
            if (last + 1 < sections.Length)
            {
                result.SourceAttribName = sections[last + 1];
            }

            return result;
        }
    }
}
