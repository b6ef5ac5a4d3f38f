/*
 * Evaluates a decision table by walking its columns in order while carrying forward a list of live
 * cells. It starts from the table's full cell list. Each Get column turns every live cell into a
 * condition against the column's definition and keeps only the next cells of those that resolve
 * true. Every other column executes each live cell as a set or action statement and keeps all of
 * their next cells. The list produced by one column is the input of the next, so the order of
 * decisionTable.Columns fixes the evaluation path.
 */
namespace PrireNor.Rules.BusinessPolicies
{
    using Prirenor.BusinessEntities.Rules.Policies;
    using Prirenor.BusinessEntities.Rules.Policies.Interfaces;
    using Prirenor.DataServices.Rules.Policies;
    using Prirenor.Metadata.BusinessRules.Policies;
    using PrireNor.Rules.BusinessPolicies.Condition;
    using PrireNor.Rules.BusinessPolicies.ExecutionStatement;
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    public class CDecisionTable : CPolicyItem
    {
        /// <summary>
        /// Holds one CRuleCode per string in decisionTable.RulesCode, assembled in the constructor
        /// in the same order.
        /// </summary>
        private List<CRuleCode> rulesCode;
        private DecisionTableVO decisionTable;

        public CDecisionTable(DecisionTableVO decisionTable, PolicyVersionVO policyVersion) : base(policyVersion)
        {
            ComplexPolicyObjectsAssembler assembler = new ComplexPolicyObjectsAssembler();
            // The base field policyItem must point at this table, because the base eval, isEnabled
            // and getUsedVocabulary read it; decisionTable keeps the typed reference needed for
            // Columns and Cells.
            this.policyItem = decisionTable;
            this.decisionTable = decisionTable;
            this.rulesCode = new List<CRuleCode>();

            foreach (string ruleCode in decisionTable.RulesCode)
            {
                rulesCode.Add(new CRuleCode(assembler.AssembleRuleCode(ruleCode)));
            }
        }

        protected override void internalEval(CVocabulary vocabulary, PolicyLogger logger)
        {
            // The first column sees every cell of the table; each later column sees only what the
            // previous column returned, and once the list is empty the remaining columns only log.
            List<CellVO> alCells = decisionTable.Cells;

            foreach (ColumnVO column in decisionTable.Columns)
            {
                if (column.Use == EDestinationUse.Get)
                {
                    logger.addEvent(string.Format("Evaluating column {0}", column.Name));
                    logger.addIndentation();
                    // This replaces the live list: with 3 live cells, of which 2 resolve true and
                    // each has 2 next cells, the next column works on 4 cells. A cell reachable
                    // from two live cells is added twice and so evaluated twice.
                    alCells = evalConditionsByColumn(vocabulary, logger, alCells, column);
                    logger.removeIndentation();
                }
                else
                {
                    logger.addEvent(string.Format("Executing actions in column {0}", column.Name));
                    logger.addIndentation();
                    // Actions run for every live cell that reached this column, and all of their
                    // next cells are forwarded with no filtering.
                    alCells = executeActionsByColumn(vocabulary, logger, alCells, column);
                    logger.removeIndentation();
                }
            }
        }

        protected override Dictionary<string, VocabularyData> internalGetUsedVocabulary()
        {
           var usedVocabulary =  policyItem.UsedVocabulary.CloneVocabulary();
           return usedVocabulary;
        }

        private List<CellVO> evalConditionsByColumn(CVocabulary vocabulary, PolicyLogger logger, List<CellVO> alCells, ColumnVO column)
        {
            List<CellVO> alNextCells = new List<CellVO>();

            foreach (CellVO cell in alCells)
            {
                CCondition condition = CConditionFactory.createCondition(createConditionVO(cell, column));

                bool evalResult = condition.resolve(vocabulary, logger);

                logger.addEvent(string.Format("Cell condition <{0}> result is {1}", condition.getStringValue(), evalResult.ToString().ToUpper()));

                // A false result drops the whole branch, since none of that cell's next cells are
                // carried forward.
                if (evalResult)
                {
                    foreach (CellVO nextCell in cell.NextCells)
                    {
                        alNextCells.Add(nextCell);
                    }
                }
            }

            return alNextCells;
        }

        private List<CellVO> executeActionsByColumn(CVocabulary vocabulary, PolicyLogger logger, List<CellVO> alCells, ColumnVO column)
        {
            List<CellVO> alNextCells = new List<CellVO>();

            foreach (CellVO cell in alCells)
            {
                CExecutionStatement executionStatement = CExecutionStatementFactory.createExecutionStatement(createExecutionStatementVO(cell, column));

                logger.addEvent(string.Format("Executing <{0}>", executionStatement.getStringValue()));

                executionStatement.execute(vocabulary, logger);

                foreach (CellVO nextCell in cell.NextCells)
                {
                    alNextCells.Add(nextCell);
                }
            }

            return alNextCells;
        }

        private IConditionVO createConditionVO(CellVO cell, ColumnVO column)
        {
            // The cell's operator picks the condition type; the column's definition becomes the
            // left-hand argument.
            IConditionVO condition = ConditionFactory.createCondition(cell.Operator.ConditionType);

            condition.Operator = cell.Operator;

            ArgumentVO argument = new ArgumentVO();
            argument.Definition = column.Definition;

            // A two-operand condition compares the column value with the cell's argument, and a
            // one-parameter condition tests the column value alone; any other condition type gets
            // only its Operator.
            if (condition is NormalConditionVO)
            {
                ((NormalConditionVO)condition).Argument1 = argument;
                ((NormalConditionVO)condition).Argument2 = cell.Argument;
            }
            else if (condition is OneParameterConditionVO)
            {
                ((OneParameterConditionVO)condition).Argument1 = argument;
            }

            return condition;
        }

        private IExecutionStatementVO createExecutionStatementVO(CellVO cell, ColumnVO column)
        {
            // A column with a definition assigns the cell's argument to that definition, while a
            // column without one runs the cell's Function as an action.
            IExecutionStatementVO executionStatement = ExecutionStatementFactory
                .createExecutionStatement(column.Definition != null ? EExecutionStatementType.Set : EExecutionStatementType.Action);

            if (executionStatement is SetExecutionStatementVO)
            {
                ((SetExecutionStatementVO)executionStatement).Definition = column.Definition;
                ((SetExecutionStatementVO)executionStatement).Argument = cell.Argument;
            }
            else if (executionStatement is ActionExecutionStatementVO)
            {
                ((ActionExecutionStatementVO)executionStatement).Function = cell.Function;
            }

            return executionStatement;
        }
    }
}
