/*
 * Seeds DimState with five fixed rows, three open states and two closed ones, each given as its
 * own BEGIN ... END batch.
 */
using Prirenor.DA;
using System.Collections.Generic;

namespace Prirenor.DataStore.Extract.Full.Dimensions
{
    internal class State : DimensionBase, IDimension, IExtractData
    {
        #region Constants

        protected override string DimName
        {
            get { return "DimState"; }
        }

        #endregion

        #region Methods

        private IEnumerable<string>InsertDataInDimState()
        {
            // Values go in table column order: id, state name, then Open or Closed. Ids 1–3 are
            // the open states and ids 4–5 the closed ones.
            return new List<string>{@"BEGIN 
      INSERT INTO DimState 
      VALUES 
      (1, 'On Time', 'Open') END ", @"BEGIN 
      INSERT INTO DimState 
      VALUES 
      (2, 'At Risk', 'Open') END ", @"BEGIN 
    INSERT INTO DimState 
    VALUES 
      (3, 'Overdue', 'Open') END ", @"BEGIN 
    INSERT INTO DimState 
    VALUES 
      (4, 'Closed On Time', 'Closed')END ", @"BEGIN 
     INSERT INTO DimState 
     VALUES 
      (5, 'Closed On Overdue', 'Closed') END "};
        }

        public void ExtractData(CConfiguration source, CConfiguration target)
        {
            // Statements run one at a time in list order, so the ids are inserted from 1 to 5.
            foreach (string insertStatement in InsertDataInDimState())
            {
                ExecuteSingleQuery(target, insertStatement);
            }
        }

        public void PostProcess(CConfiguration target)
        {
        }

        #endregion
    }
}
