/*
 * Installs a scalar function that builds the same root-to-child chain as GetCasePath, but from
 * workflow class display names instead of workflow IDs. CreateFunction runs the script built by
 * CreateFunctionScript as one statement.
 */
using Prirenor.DA;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.DataStore.Extract.Full.Functions
{
    [ExcludeFromCodeCoverage]
    internal class GetCasePathNames : FunctionBase
    {

        /// <summary>
        /// Creates the function
        /// </summary>
        /// <param name="source">Data provider from which the function gets IDs</param>
        public override void CreateFunction(CConfiguration source)
        {
            ExecuteSingleQuery(source, CreateFunctionScript());
        }

        /// <summary>
        /// Function name
        /// </summary>
        protected override string FunctionName
        {
            get
            {
                return "GetCasePathNames";
            }
        }

        #region Private methods

        /// <summary>
        /// Generates an SQL statement to create the function
        /// </summary>
        /// <returns></returns>
        private string CreateFunctionScript()
        {
            // The joins fetch each case's display name through workflow and wfclass, and the name
            // is cut to 80 characters before a dot is prepended. For example, a child 'Review'
            // under a root 'Intake' yields 'Intake.Review.'. The walk stops at a NULL parent or
            // after 15 levels. The inner joins drop a case that has no matching workflow or
            // wfclass row. On the first pass that leaves the name NULL, so the whole result is
            // NULL.
            return
                @"CREATE FUNCTION GetCasePathNames (@Idcase INT)   
                                        RETURNS VARCHAR(MAX)   
                                        AS   
                                        BEGIN   
DECLARE @Path          VARCHAR(MAX)    
DECLARE @Case          INT             
DECLARE @Parentcase    INT        
DECLARE @Workflow      INT         
DECLARE @Workflowname  VARCHAR(MAX) 
SET @Path = ''     
SET @Case = @Idcase                                                    
DECLARE @I             INT                                      
SET @I = 0;   
WHILE ( @Case IS NOT NULL AND @I <  15 )  
BEGIN                                               
    SELECT @Parentcase = c.Idparentcase,            
    @Workflow = c.Idworkflow,                        
    @Workflowname = wfc.Wfclsdisplayname 
    FROM   (SELECT * FROM VWBA_WFE_ALL_CASES ) c                          
    INNER JOIN workflow wf  ON c.Idworkflow = wf.Idworkflow 
    INNER JOIN wfclass wfc  ON wf.Idwfclass = wfc.Idwfclass
    WHERE  c.Idcase = @Case                         
    SET @Path = Cast(@Workflowname AS VARCHAR(80)) + '.' + @Path  
    SET @Case = @Parentcase                         
    SET @I = @I + 1  
END                                                      
RETURN @Path                                            
END";
        }
        #endregion
    }
}
