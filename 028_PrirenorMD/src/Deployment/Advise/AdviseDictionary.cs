using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Collections;


namespace Prirenor.MD.Deployment.Advise
{
    /// <summary>
    /// Represents a list of errors and warnings
    /// </summary>
    public class AdviseDictionary: Dictionary<string, IAdvise>
    {
        #region Constructors

        /// <summary>
            /// Advise dictionary constructor.
            /// </summary>
        public AdviseDictionary()
        {
        }

        /// <summary>
            /// Advise dictionary constructor.
            /// </summary>
            /// <param name="dictionary">Dictionary</param>
        public AdviseDictionary(IDictionary<string, IAdvise> dictionary) :base(dictionary)
        {

        }

        /// <summary>
            /// Advise dictionary constructor.
            /// </summary>
            /// <param name="comparer">Comparer</param>
        public AdviseDictionary(IEqualityComparer<string> comparer):base(comparer)
        {
        }

        /// <summary>
            /// Advise dictionary constructor.
            /// </summary>
            /// <param name="capacity">Dictionary capacity</param>
        public AdviseDictionary(int capacity):base(capacity)
        {
        }

        /// <summary>
            /// Advise dictionary constructor.
            /// </summary>
            /// <param name="dictionary">Dictionary</param>
            /// <param name="comparer">Comparer</param>
        public AdviseDictionary(IDictionary<string, IAdvise> dictionary, IEqualityComparer<string> comparer):base(dictionary,comparer)
        {
        }

        /// <summary>
            /// Advise dictionary constructor.
            /// </summary>
            /// <param name="capacity">Capacity of the dictionary</param>
            /// <param name="comparer">Comparer</param>
        public AdviseDictionary(int capacity, IEqualityComparer<string> comparer):base(capacity,comparer)
        {
        }
        #endregion

        #region Query methods

        /// <summary>
        /// Counts the advises shown in the given place, including those shown everywhere.
        /// </summary>
        /// <param name="adviseShowIn">Place where the advise is shown</param>
        public int CountByShowMethod(EAdviseShowIn adviseShowIn)
        {
            // Passing All counts every advise, since All matches the first test.
            int total = 0;
            foreach (IAdvise advise in Values)
            {
                if (advise.AdviseShowIn == EAdviseShowIn.All || advise.AdviseShowIn == adviseShowIn)
                {
                    total++;
                }
            }
            return total;
        }

        /// <summary>
        /// Counts the advises of the given type.
        /// </summary>
        /// <param name="adviseType">Advise type</param>
        public int CountByType(EAdviseType adviseType)
        {
            int total = 0;
            foreach (IAdvise advise in Values)
            {
                if (advise.AdviseType == adviseType)
                {
                    total++;
                }
            }
            return total;
        }

        /// <summary>
        /// Gets the advises shown in the given place.
        /// </summary>
        /// <param name="showIn">Place where the advise is shown</param>
        /// <param name="includeAll">Include the advises shown everywhere</param>
        public IAdvise[] GetByShowMethod(EAdviseShowIn showIn, bool includeAll)
        {
            // Unlike CountByShowMethod, advises shown everywhere are left out unless includeAll is
            // set.
            List<IAdvise> result = new List<IAdvise>();
            foreach (IAdvise advise in Values)
            {
                if (includeAll && advise.AdviseShowIn == EAdviseShowIn.All)
                {
                    result.Add(advise);
                }

                else if (advise.AdviseShowIn == showIn)
                {
                    result.Add(advise);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Gets the advises of the given type.
        /// </summary>
        /// <param name="adiviseType">Advise type</param>
        public IAdvise[] GetByType(EAdviseType adiviseType)
        {
            // Returns a new array, empty when nothing matches.
            List<IAdvise> result = new List<IAdvise>();
            foreach (IAdvise advise in Values)
            {
                if (advise.AdviseType == adiviseType)
                {
                    result.Add(advise);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Gets a range of advises.
        /// </summary>
        /// <param name="startIndex">First position</param>
        /// <param name="count">Number of advises</param>
        public AdviseDictionary GetRange(int startIndex, int count)
        {
            if (startIndex < 0)
                throw new ArgumentOutOfRangeException("startIndex");

            if (count < 0)
                throw new ArgumentOutOfRangeException("count");

            // With 5 advises, startIndex 3 and count 2 take positions 3 and 4, while count 3
            // throws because 5 - 3 < 3. startIndex equal to Count is accepted when count is 0.
            if (Count - startIndex < count)
                throw new ArgumentOutOfRangeException("startIndex + count");

            AdviseDictionary range = new AdviseDictionary();
            // A count of 0 skips the walk and returns an empty dictionary.
            if (count > 0)
            {
                int position = 0;
                int endIndex = startIndex + count;
                // Positions follow the enumeration order of Values.
                foreach (IAdvise advise in Values)
                {
                    // Stops once past the range instead of walking the rest.
                    if (position >= endIndex)
                        break;

                    // Goes through Add(IAdvise), so the copy is keyed by each advise's current
                    // Name.
                    if (position >= startIndex)
                        range.Add(advise);

                    position++;
                }
            }
            return range;
        }

        #endregion

        #region Edition methods

        /// <summary>
        /// Removes the advises of the given type.
        /// </summary>
        /// <param name="adiviseType">Advise type</param>
        public void RemoveByType(EAdviseType adiviseType)
        {
            // Iterates over the array from GetByType, so removing entries does not disturb an
            // enumeration of the dictionary itself.
            foreach (IAdvise advise in GetByType(adiviseType))
            {
                Remove(advise);
            }
        }

        /// <summary>
        /// Adds a prefix to every advise message.
        /// </summary>
        /// <param name="preffix">Prefix</param>
        public void AddPreffixMessage(string preffix)
        {
            foreach (IAdvise advise in Values)
            {
                // Prefix and name are joined by one space: "Step" and "failed" give "Step failed".
                advise.Name = string.Format("{0} {1}", preffix, advise.Name);
            }
        }

        /// <summary>
        /// Adds several advises.
        /// </summary>
        /// <param name="values">Advises</param>
        public void AddRange(IEnumerable<IAdvise> values)
        {
            foreach (IAdvise advise in values)
            {
                // Goes through Add(IAdvise), so repeated messages are skipped instead of throwing.
                Add(advise);
            }
        }

        /// <summary>
        /// Adds an advise when its message is not already present.
        /// </summary>
        /// <param name="value">Advise</param>
        public void Add(IAdvise value)
        {
            // Keyed by message text: a second advise with the same Name is ignored silently, even
            // when its type differs. A null Name throws from ContainsKey.
            if (!ContainsKey(value.Name))
            {
                base.Add(value.Name, value);
            }
        }

        /// <summary>
        /// Adds an advise shown everywhere.
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="type">Advise type</param>
        public void AddAdvise(string message, EAdviseType type)
        {
            AddAdvise(message, type, EAdviseShowIn.All);
        }

        /// <summary>
        /// Adds an advise.
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="type">Advise type</param>
        /// <param name="showIn">Place where the advise is shown</param>
        public void AddAdvise(string message, EAdviseType type, EAdviseShowIn showIn)
        {
            // Any type other than Warning, Information included, becomes an Error.
            IAdvise advise = type == EAdviseType.Warning ? (IAdvise)new Warning() : new Error();
            advise.Name = message;
            advise.AdviseShowIn = showIn;
            Add(advise);
        }

        /// <summary>
        /// Removes an advise.
        /// </summary>
        /// <param name="value">Advise</param>
        public void Remove(IAdvise value)
        {
            // Removes by Name, so whichever advise holds that message is removed, not only this
            // instance.
            base.Remove(value.Name);
        }

        /// <summary>
        /// Removes the advise at the given position.
        /// </summary>
        /// <param name="index">Position</param>
        public void Remove(int index)
        {
            // Position follows key enumeration order. An index outside the range removes nothing
            // and does not throw.
            int position = 0;
            foreach (string key in Keys)
            {
                if (position == index)
                {
                    base.Remove(key);
                    // Returning right away is needed: going on with the foreach after the
                    // dictionary changed would throw.
                    return;
                }
                position++;
            }
        }

        #endregion

        #region Output methods

        /// <summary>
        /// Saves the advises to a text file.
        /// </summary>
        /// <param name="fileName">File name</param>
        public void SaveToTextFile(string fileName)
        {
            // Overwrites any existing file.
            SaveToTextFile(fileName, false);
        }

        /// <summary>
        /// Saves the advises to a text file.
        /// </summary>
        /// <param name="fileName">File name</param>
        /// <param name="append">Append to the existing file</param>
        public void SaveToTextFile(string fileName, bool append)
        {
            // Any failure, a bad path included, is rethrown as an Exception naming the file, with
            // the original kept as the inner exception.
            try
            {
                using (StreamWriter writer = new StreamWriter(fileName, append))
                {
                    ToTextStream(writer);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to save errors list to '{0}'. {1}", fileName, ex.Message), ex);
            }
        }

        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            // ToTextStream closes the StringWriter; the StringBuilder stays readable afterwards.
            ToTextStream(new StringWriter(text));
            return text.ToString();
        }

        /// <summary>
        /// Writes errors first, then warnings, then all other advises, each group numbered from 1.
        /// With errors a and b and warning c the lines are "1. Error: a", "2. Error: b", "Total
        /// Errors: 2", "1. Warning c", "Total Warnings: 1". Always closes the writer it is given.
        /// </summary>
        private void ToTextStream(TextWriter writer)
        {
            // An empty dictionary writes nothing, but the writer is still flushed and closed.
            if (Count > 0)
            {
                int errorCount = 0;
                foreach (IAdvise advise in Values)
                {
                    // Tests the class, not AdviseType, so subclasses of Error are printed as
                    // errors.
                    if (advise is Error)
                    {
                        errorCount++;
                        writer.WriteLine(errorCount + ". Error: " + advise.Name);
                    }
                }

                if (errorCount > 0)
                    writer.WriteLine("Total Errors: " + errorCount);

                int warningCount = 0;
                foreach (IAdvise advise in Values)
                {
                    if (advise is Warning)
                    {
                        warningCount++;
                        writer.WriteLine(warningCount + ". Warning " + advise.Name);
                    }
                }

                if (warningCount > 0)
                    writer.WriteLine("Total Warnings: " + warningCount);

                // Other advises, such as Information, get no total line.
                int otherCount = 0;
                foreach (IAdvise advise in Values)
                {
                    if (!(advise is Warning) && !(advise is Error))
                    {
                        otherCount++;
                        writer.WriteLine(otherCount + ". " + advise.Name);
                    }
                }
            }

            writer.Flush();
            writer.Close();
        }

        #endregion
    }
}
