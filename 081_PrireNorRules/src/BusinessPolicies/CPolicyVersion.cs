/*
 * Builds and runs one version of a policy. The constructor gathers the version's top-level rules,
 * rule tables, decision tables and preconditions, then sorts them into one item list. Each of
 * those lists is read through the global cache by version guid and fetched from the policy manager
 * on a miss. eval walks the item list with a fresh logger, and getUsedVocabulary merges every
 * item's vocabulary into one map.
 */
using System;
using System.Linq;
using System.Collections;
using Prirenor.DataServices.Rules.Policies;
using PrireNor.Cache;
using Prirenor.BusinessEntities.Rules.Policies;
using System.Collections.Generic;
using Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies;

namespace PrireNor.Rules.BusinessPolicies
{
    public class CPolicyVersion
    {
        PolicyVersionVO policyVersion;
        PolicyVO policy;
        PolicyLogger logger;
        /// <summary>
        /// Mixed list of CPolicyItem subclasses; stays null when the constructor is told not to
        /// load.
        /// </summary>
        ArrayList policyItems;
        private IPolicyManager _policyManager;

        public PolicyVersionVO VO
        {
            get { return this.policyVersion; }
        }

        public ArrayList PolicyItems
        {
            get { return policyItems; }
            set { policyItems = value; }
        }

        public CPolicyVersion(PolicyVO policy, PolicyVersionVO policyVersion, IPolicyManager policyManager, bool isNeccesaryLoadAllPolicies = true)
        {
            this._policyManager = policyManager;
            this.policy = policy;
            this.policyVersion = policyVersion;

            // When false nothing is loaded and policyItems stays null, so it must be set through
            // PolicyItems before eval or getUsedVocabulary is called.
            if (isNeccesaryLoadAllPolicies)
            {
                this.policyItems = new ArrayList();
                this.loadPolicyRules();
                this.loadPolicyRuleTables();
                this.loadDecisionTables();
                this.loadPreconditions();


                //Sort the items
                this.policyItems.Sort();
            }            
        }

        public void loadPreconditions()
        {

            //Get data from cache
            var preconditions = (ArrayList)CCacheManager.GlobalCache.GetData("INT_PRECDTNS", this.policyVersion.Guid.ToString());

            // A null result means a cache miss. Guid.Empty asks the manager for items at the
            // version's top level, whereas CPrecondition passes its own guid for its nested items.
            if (preconditions == null){

                preconditions = this._policyManager.GetPreconditions(this.policyVersion.Guid, Guid.Empty);

                CCacheManager.GlobalCache.Add("INT_PRECDTNS", this.policyVersion.Guid.ToString(), preconditions);

            }
             
            
            foreach (PreconditionVO item in preconditions)
            {
                this.policyItems.Add(new CPrecondition(item, this.policyVersion, this._policyManager));
            }
        }

        public void loadPolicyRules()
        {
            //Get data from cache
            var policyRules = (ArrayList)CCacheManager.GlobalCache.GetData("_INT_POL_RULE", this.policyVersion.Guid.ToString());
            // Same cache-then-manager pattern as loadPreconditions; the fetched list is cached
            // under the version guid, so later CPolicyVersion instances for this version reuse it.
            if (policyRules == null)
            {
                policyRules = this._policyManager.GetPolicyRules(this.policyVersion.Guid, Guid.Empty);

                CCacheManager.GlobalCache.Add("_INT_POL_RULE", this.policyVersion.Guid.ToString(), policyRules);
            }
            

            foreach (PolicyRuleVO item in policyRules)
            {
                this.policyItems.Add(new CPolicyRule(item, this.policyVersion));
            }
        }

        public void loadPolicyRuleTables()
        {
            //Get data from cache
            var policyRuleTables = (ArrayList)CCacheManager.GlobalCache.GetData("INT_POL_ RULETBL", this.policyVersion.Guid.ToString());
            if (policyRuleTables == null)
            {
                policyRuleTables = this._policyManager.GetPolicyRuleTables(this.policyVersion.Guid, Guid.Empty);

                CCacheManager.GlobalCache.Add("INT_POL_ RULETBL", this.policyVersion.Guid.ToString(), policyRuleTables);
            }

            foreach (PolicyRuleTableVO item in policyRuleTables)
            {
                this.policyItems.Add(new CPolicyRuleTable(item, this.policyVersion));
            }
        }

        public void loadDecisionTables()
        {
            //Get data from cache
             var decisionTables = (ArrayList)CCacheManager.GlobalCache.GetData("INT_DCSNTBL", this.policyVersion.Guid.ToString());
            if (decisionTables == null)
            {
                decisionTables = this._policyManager.GetDecisionTables(this.policyVersion.Guid, Guid.Empty);

                CCacheManager.GlobalCache.Add("INT_DCSNTBL", this.policyVersion.Guid.ToString(), decisionTables);
            }


            foreach (DecisionTableVO item in decisionTables)
            {
                this.policyItems.Add(new CDecisionTable(item, this.policyVersion));
            }
        }

        /// <summary>
        /// Merges every item's vocabulary by key. When two items use the same key the first in
        /// sorted order wins, and items that return null are skipped.
        /// </summary>
        public Dictionary<string, VocabularyData> getUsedVocabulary()
        {
            Dictionary<string, VocabularyData> resolutions = new Dictionary<string, VocabularyData>();
            foreach (CPolicyItem item in this.policyItems)
            {
                Dictionary<string, VocabularyData> itemResolutions = item.getUsedVocabulary();
                if (itemResolutions != null)
                {

                    foreach (KeyValuePair<string, VocabularyData> itemResolution in itemResolutions)
                    {

                        //To avoid duplicates
                        if (!resolutions.ContainsKey(itemResolution.Key))
                        {
                            var value = itemResolution.Value;
                            // Clears the value on each kept entry, so every entry in the merged
                            // map starts with a null value.
                            value.setValue(null);
                            resolutions.Add(itemResolution.Key, value);
                        }
                    }
                }
            }

            return resolutions;
        }
        

        public void eval(CVocabulary vocabulary)
        {

            // idCase defaults to 0 when the parameter is absent; a present value that
            // Convert.ToInt32 cannot parse throws before logging starts.
            int idCase = 0;
            if (vocabulary.Parameters.Contains("idCase"))
            {
                idCase = Convert.ToInt32(vocabulary.Parameters["idCase"]);
            }
            
            // A new logger is made on each call and kept in the field, replacing the one from any
            // previous eval.
            logger = new PolicyLogger(this.policy.Name, idCase);
            bool success = true;


            logger.start();
            logger.addEvent(string.Format("[Evaluating policy {0}, version {1}]", policy.DisplayName, policyVersion.Version));
            logger.addIndentation();

            try
            {
                
                foreach (CPolicyItem item in this.policyItems)
                {                    
                    item.eval(vocabulary, logger);                    
                }

                // Contexts are cleaned only after every item has evaluated without throwing; on an
                // exception they are left as they are.
                vocabulary.CleanContexts();

            }
            catch (Exception ex)
            {
                success = false;
                // Indentation is reset so the error lines start at the left margin, whatever depth
                // the failing item had reached. The exception is then rethrown to the caller.
                logger.resetIndentation();
                logger.addEvent(string.Format("[ERROR Evaluating policy {0}, version {1} --> {2}]", policy.DisplayName, policyVersion.Version, ex.Message));
                logger.addEvent(ex.StackTrace);
                throw;
            }
            finally
            {
                // Runs on success and failure alike, so the log is closed and written either way,
                // with success telling createFileLog how the run ended.
                logger.removeIndentation();
                logger.end();
                logger.createFileLog(success);
            }
        }
    }
}
