/*
 * Fills the BADSDATE calendar table on an Oracle target once: the PL/SQL block does nothing when
 * the table already has rows. ExtractData runs the script without any substitution through
 * ExecuteSingleQuery, and PostProcess does nothing.
 */
using Prirenor.DA;
using Prirenor.Settings;

namespace Prirenor.DataStore.Extract
{
	class BaDsDateOracle : DimensionBase, IDimension,
		IExtractData
	{
		/// <summary>
		/// The inner block is passed to EXECUTE IMMEDIATE as a string literal, which is why its
		/// quotes are doubled. It inserts one row per day for 99 years from the start date and
		/// commits after each row. Semester is 2 for months 7 to 12; third is 1 for months 1 to 4,
		/// 2 for months 5 to 8, and 3 otherwise, so month 8 gives semester 2 and third 2.
		/// </summary>
		internal const string script = @"
BEGIN
EXECUTE IMMEDIATE '
DECLARE
   Startdate DATE;
   Enddate DATE;
   Iddate NUMBER(19);
   Monthpart NUMBER(10);
   Semester NUMBER(10);
   Third NUMBER(10);
   HasRows NUMBER(10);
BEGIN 
   SELECT COUNT(1) INTO HasRows FROM BADSDATE;
   IF (HasRows = 0) THEN
   Startdate := TO_DATE(''2000-01-01'', ''YYYY-MM-DD'');
   Enddate := Startdate + INTERVAL ''99'' YEAR;
   Iddate := 0;
WHILE( Startdate < Enddate )
LOOP
   Monthpart := TO_NUMBER(TO_CHAR(Startdate, ''MM''));

   IF (Monthpart > 6) THEN
       Semester := 2;
   ELSE
       Semester := 1;
   END IF;
   

   IF (Monthpart <= 4) THEN
       Third := 1;
   ELSIF (Monthpart <= 8 AND Monthpart > 4) THEN
       Third := 2;
   ELSE
       Third := 3;
   END IF;

   INSERT INTO BADSDATE
   (
       id,
       fullDate,
       day,
       week,
       monthNumber,
       monthName,
       quarter,
       third,
       semester,
       year
   )
   VALUES
       ((TO_NUMBER(TO_CHAR(Startdate, ''YYYY'')) * 1000000) + (TO_NUMBER(TO_CHAR(Startdate, ''MM'')) * 10000) + (TO_NUMBER(TO_CHAR(Startdate, ''DD'')) * 100),
       Startdate,
       TO_NUMBER(TO_CHAR(Startdate, ''DD'')),
       TO_NUMBER(TO_CHAR(Startdate, ''WW'')),
       TO_NUMBER(TO_CHAR(Startdate, ''MM'')),
       TO_CHAR(Startdate, ''MONTH''),
       TO_NUMBER(TO_CHAR(Startdate, ''Q'')),
       Third,
       Semester,
       TO_NUMBER(TO_CHAR(Startdate, ''YYYY'')));
COMMIT;

   Iddate := Iddate + 1;
   Startdate := Startdate + INTERVAL ''1'' DAY;

END LOOP;

END IF;

END;
';
END; 
";

		protected override string DimName => "BADSDate";

		public void ExtractData(CConfiguration source, CConfiguration target)
		{
			ExecuteSingleQuery(target, script	);
		}

		public void PostProcess(CConfiguration target)
		{
			
		}
	}
}
