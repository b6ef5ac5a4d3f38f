/*
 * Installs a SQL Server scalar function that turns a case into a dot-separated chain of workflow
 * IDs by climbing its parent cases. CreateFunction sends the script from CreateFunctionScript in
 * one call, and FunctionName returns the name that the script creates.
 */
using Prirenor.DA;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.DataStore.Extract.Full.Functions
{
    [ExcludeFromCodeCoverage]
    internal class GetCasePath : FunctionBase
    {
        /// <summary>
        /// Function name
        /// </summary>
        protected override string FunctionName
        {
            get
            {
                return "GetCasePath";
            }
        }

        /// <summary>
        /// Creates the function
        /// </summary>
        /// <param name="source">Data provider from which the function gets IDs</param>
        public override void CreateFunction(CConfiguration source)
        {
            ExecuteSingleQuery(source, CreateFunctionScript());
        }

        #region Private methods

        /// <summary>
        /// Generates an SQL statement to create the function
        /// </summary>
        /// <returns></returns>
        private string CreateFunctionScript()
        {
            // Each pass prepends the case's Idworkflow and a dot, then moves to Idparentcase, so
            // the root comes first and a dot trails. For example, case 30 (workflow 7) under root
            // case 20 (workflow 3) yields '3.7.'. The loop ends at a NULL parent or after 15
            // passes, so only the lowest 15 levels are kept. Under default settings an unknown
            // case yields NULL, because concatenating a NULL workflow gives NULL.
            return
                @"CREATE FUNCTION GetCasePath (@Idcase INT)   
                                        RETURNS VARCHAR(MAX)   
                                        AS   
                                        BEGIN   
DECLARE @Path          VARCHAR(MAX)    
DECLARE @Case          INT             
DECLARE @Parentcase    INT        
DECLARE @Workflow      INT         
SET @Path = ''     
SET @Case = @Idcase                                                   
DECLARE @I INT                                      
SET @I = 0;   
WHILE ( @Case IS NOT NULL AND @I <  15 )  
BEGIN                                               
    SELECT @Parentcase = c.Idparentcase,            
    @Workflow = c.Idworkflow                        
    FROM   (SELECT * FROM VWBA_WFE_ALL_CASES ) c          
    WHERE  c.Idcase = @Case                          
    SET @Path = Cast(@Workflow AS VARCHAR(10)) + '.' + @Path 
    SET @Case = @Parentcase                         
    SET @I = @I + 1 
END                                                     
RETURN @Path                                            
END";
        }
        #endregion
    }
}
