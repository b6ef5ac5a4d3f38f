/*
 * Builds one lookup on the first read of Constants, mapping each built-in PrireNorTable's Id to
 * that instance. A private lock object serializes the null check and the build, so a thread that
 * reads Constants while another thread is still filling it waits until the fill ends. Keys are
 * taken from the instances' Id values at build time, so every static member listed here must
 * already hold its instance when Constants is first read. Nothing in this getter clears or
 * rebuilds the lookup once it has been assigned.
 */
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.Commons.Collections;

namespace PrireNor.PL.Entities.PrireNorObjects.SchemaDictionary.Constant
{
	public partial class PrireNorTable
	{
		#region Define methods and indexer

		/// <summary>
		/// Lock target used only by the Constants getter in this part of the class. Because it is
		/// static and readonly, it is one object for the whole process and cannot be replaced.
		/// Because it is private, no code outside PrireNorTable can take the same lock and stall
		/// the getter.
		/// </summary>
		private static readonly object _constantsSyncRoot = new object();

		/// <summary>
		/// Lookup of the built-in system tables, keyed by each table's own Id. Callers get the same
		/// instance on every read once it has been built, so additions made through it persist for
		/// the rest of the process.
		/// </summary>
		public static CDictionary<int, PrireNorTable> Constants
		{
			// Every read takes the lock, including reads made after the lookup exists; those later
			// reads only pay for the lock and the null check. A thread that waited on the lock
			// while another thread was building gets the lookup only after all of the build's Add
			// calls have run.
			get
			{
				// The table is built only on the first read that finds it null. Later reads skip
				// straight to the return and reuse the stored lookup.
				lock (_constantsSyncRoot)
				{
				// Null is the only signal to build. If reading an instance's Id or an Add call
				// throws part-way, the exception leaves the getter and releases the lock, but
				// _constants stays non-null with only the entries added so far, and every later
				// read returns that partial lookup without trying again. A C# lock can also be
				// re-entered by the thread that holds it, so code on that thread that read
				// Constants again during the build would pass this check and get the partly filled
				// lookup.
				if (_constants == null)
				{
					// The field is assigned before any entry is added. Until the Add calls below
					// finish, _constants is non-null but only partly filled.
					_constants = new CDictionary<int, PrireNorTable>();

					// Each entry is stored under the Id of the instance it holds, so
					// Constants[x.Id] returns x itself. A new system table only becomes reachable
					// by id once it has a line here with its own Id as the key.
					_constants.Add(ALARM.Id, ALARM);
					// The key is the int read from ALARMRECIPIENT.Id when this line runs, stored
					// by value. For example, if that Id read 12 here and later changed to 13, the
					// entry would stay under 12 and Constants[13] would not reach it, so the
					// lookup matches the Ids only as they stood at build time.
					_constants.Add(ALARMRECIPIENT.Id, ALARMRECIPIENT);
					_constants.Add(ASSIGNATIONRULE.Id, ASSIGNATIONRULE);
					_constants.Add(ASSIGNEE.Id, ASSIGNEE);
					_constants.Add(FUNCTIONALAREAPOSITION.Id, FUNCTIONALAREAPOSITION);
					_constants.Add(PHASE.Id, PHASE);
					_constants.Add(SUBPROCMAPPING.Id, SUBPROCMAPPING);
					_constants.Add(TASK.Id, TASK);
					_constants.Add(TASKEVENT.Id, TASKEVENT);
					_constants.Add(TRANSITION.Id, TRANSITION);
					_constants.Add(TRANSITIONCONDITION.Id, TRANSITIONCONDITION);
					_constants.Add(TRANSITIONDIAGRAM.Id, TRANSITIONDIAGRAM);
					_constants.Add(WORKFLOW.Id, WORKFLOW);
					_constants.Add(WORKFLOWDEFINITION.Id, WORKFLOWDEFINITION);
					// From this line the entries are instances whose names end in MODE, TYPE,
					// STATE and similar. They sit in the same lookup as the data tables, so one id
					// space covers both.
					_constants.Add(ALARMLAPSEMODE.Id, ALARMLAPSEMODE);
					_constants.Add(ALARMRECURMODE.Id, ALARMRECURMODE);
					_constants.Add(ALARMSENDMODE.Id, ALARMSENDMODE);
					_constants.Add(ALLOCPRINCIPLE.Id, ALLOCPRINCIPLE);
					_constants.Add(ASSIGNATIONMETHOD.Id, ASSIGNATIONMETHOD);
					_constants.Add(BIZAGIINFO.Id, BIZAGIINFO);
					_constants.Add(CASESTATE.Id, CASESTATE);
					_constants.Add(ENTLOGOPTYPE.Id, ENTLOGOPTYPE);
					_constants.Add(FACTRELATIONTYPE.Id, FACTRELATIONTYPE);
					_constants.Add(JOBSCHFREQUENCY.Id, JOBSCHFREQUENCY);
					_constants.Add(MULTIINSTANCEEXITMODE.Id, MULTIINSTANCEEXITMODE);
					_constants.Add(ONENDSTEP.Id, ONENDSTEP);
					_constants.Add(PHASETYPE.Id, PHASETYPE);
					_constants.Add(RENDERTYPE.Id, RENDERTYPE);
					_constants.Add(SCHTYPE.Id, SCHTYPE);
					_constants.Add(SUBPROCMAPPINGTYPE.Id, SUBPROCMAPPINGTYPE);
					_constants.Add(SUBPROCTYPE.Id, SUBPROCTYPE);
					_constants.Add(TASKEVENTTYPE.Id, TASKEVENTTYPE);
					_constants.Add(TASKTYPE.Id, TASKTYPE);
					_constants.Add(WEEKDAY.Id, WEEKDAY);
					_constants.Add(WFACCESSTYPE.Id, WFACCESSTYPE);
					_constants.Add(WORKITEMSTATE.Id, WORKITEMSTATE);
					// From APPLICATION on, the names no longer carry the MODE, TYPE or STATE
					// endings noted above. The grouping exists only in the order of these lines;
					// every entry has the same form, and moving a line inside the block changes
					// only the order in which entries are added.
					_constants.Add(APPLICATION.Id, APPLICATION);
					_constants.Add(AREA.Id, AREA);
					_constants.Add(ATTRIB.Id, ATTRIB);
					_constants.Add(BIZLETTER.Id, BIZLETTER);
					_constants.Add(BIZRULE.Id, BIZRULE);
					_constants.Add(CATEGORY.Id, CATEGORY);
					_constants.Add(ENTITY.Id, ENTITY);
					_constants.Add(FACT.Id, FACT);
					_constants.Add(FORM.Id, FORM);
					_constants.Add(FUNCTIONALAREA.Id, FUNCTIONALAREA);
					_constants.Add(GLOBALSETTINGS.Id, GLOBALSETTINGS);
					_constants.Add(HOLIDAYSCHEMA.Id, HOLIDAYSCHEMA);
					_constants.Add(HOLIDAYSCHEMALOCATION.Id, HOLIDAYSCHEMALOCATION);
					_constants.Add(HOLIDAYSET.Id, HOLIDAYSET);
					_constants.Add(LOCATION.Id, LOCATION);
					_constants.Add(MESSAGETEMPLATE.Id, MESSAGETEMPLATE);
					_constants.Add(ORG.Id, ORG);
					_constants.Add(ORGPOSITION.Id, ORGPOSITION);
					_constants.Add(QUERYFORM.Id, QUERYFORM);
					_constants.Add(RENDER.Id, RENDER);
					_constants.Add(RENDEREX.Id, RENDEREX);
					_constants.Add(RENDERGROUP.Id, RENDERGROUP);
					_constants.Add(RENDERTAB.Id, RENDERTAB);
					_constants.Add(ROLE.Id, ROLE);
					_constants.Add(RULEFAMILY.Id, RULEFAMILY);
					_constants.Add(SKILL.Id, SKILL);
					_constants.Add(WFCLASS.Id, WFCLASS);
					_constants.Add(WFCLASSACCESS.Id, WFCLASSACCESS);
					_constants.Add(WFCONFIG.Id, WFCONFIG);
					_constants.Add(WFMANAGERRULE.Id, WFMANAGERRULE);
					_constants.Add(WORKINGTIMESCHEMA.Id, WORKINGTIMESCHEMA);
					_constants.Add(CASEMANAGER.Id, CASEMANAGER);
					_constants.Add(CURRENTASSIGNEE.Id, CURRENTASSIGNEE);
					_constants.Add(JOB.Id, JOB);
					_constants.Add(JOBSCHEDULE.Id, JOBSCHEDULE);
					_constants.Add(JOBSTEP.Id, JOBSTEP);
					_constants.Add(SPLITEXITCOUNTER.Id, SPLITEXITCOUNTER);
					_constants.Add(STOREDQUERY.Id, STOREDQUERY);
					_constants.Add(STOREDQUERYVALUE.Id, STOREDQUERYVALUE);
					_constants.Add(USERCACHE.Id, USERCACHE);
					_constants.Add(USERROLE.Id, USERROLE);
					_constants.Add(USERSKILL.Id, USERSKILL);
					_constants.Add(VISUALACCESS.Id, VISUALACCESS);
					_constants.Add(WFCASE.Id, WFCASE);
					_constants.Add(WFCASECL.Id, WFCASECL);
					// Because the key is the Id alone, the Ids of all instances in this block have
					// to differ for Constants[id] to reach each one. The names play no part in the
					// key, however alike they look, so WFCASE and WFCASECL are told apart only by
					// their Ids.
					_constants.Add(WFUSER.Id, WFUSER);
					_constants.Add(WORKINGTIMEDATA.Id, WORKINGTIMEDATA);
					_constants.Add(WORKITEM.Id, WORKITEM);
					_constants.Add(WORKITEMCL.Id, WORKITEMCL);
					_constants.Add(WORKITEMSTACK.Id, WORKITEMSTACK);
					// The names ending in LOG start here. They are keyed exactly like the other
					// tables, so a lookup by id does not tell a log table from any other table.
					_constants.Add(ALARMJOBLOG.Id, ALARMJOBLOG);
					_constants.Add(ALARMJOBRECIPIENTLOG.Id, ALARMJOBRECIPIENTLOG);
					_constants.Add(ASSIGNATIONLOG.Id, ASSIGNATIONLOG);
					_constants.Add(ATTRIBCHARLOG.Id, ATTRIBCHARLOG);
					_constants.Add(ATTRIBLOG.Id, ATTRIBLOG);
					_constants.Add(CASESTATELOG.Id, CASESTATELOG);
					_constants.Add(ENTITYLOG.Id, ENTITYLOG);
					_constants.Add(RULELOG.Id, RULELOG);
					_constants.Add(TRANSITIONLOG.Id, TRANSITIONLOG);
					_constants.Add(WISTATELOG.Id, WISTATELOG);
					_constants.Add(WORKFLOWDEPENDENCY.Id, WORKFLOWDEPENDENCY);
					_constants.Add(WFCASEABORTREASON.Id, WFCASEABORTREASON);
					_constants.Add(SUBPROCMULTIINSTCOUNT.Id, SUBPROCMULTIINSTCOUNT);
					_constants.Add(BABIZAGITABLES.Id, BABIZAGITABLES);
					_constants.Add(ROLLBACKSTACK.Id, ROLLBACKSTACK);
					_constants.Add(ENTITYKEY.Id, ENTITYKEY);
					// RULETYPE and RULEDATATYPE end in TYPE but appear after the log run, so the
					// section notes above mark where a run of lines starts, not where every name
					// of that kind sits; to find an entry, search by its name rather than by
					// section.
					_constants.Add(RULETYPE.Id, RULETYPE);
					_constants.Add(RULEDATATYPE.Id, RULEDATATYPE);
					_constants.Add(RULEPARAM.Id, RULEPARAM);
					_constants.Add(ASSEMBLY.Id, ASSEMBLY);
					_constants.Add(ASSEMBLYCLASS.Id, ASSEMBLYCLASS);
					_constants.Add(ENTITYEX.Id, ENTITYEX);
					_constants.Add(BASTRONGDEPENDREL.Id, BASTRONGDEPENDREL);
					_constants.Add(ENVIRONMENTTYPE.Id, ENVIRONMENTTYPE);
					_constants.Add(JOBTYPE.Id, JOBTYPE);
					_constants.Add(RULEOPERATOR.Id, RULEOPERATOR);
					_constants.Add(USERPROPERTYTYPE.Id, USERPROPERTYTYPE);
					_constants.Add(ASSIGNEEOPERATION.Id, ASSIGNEEOPERATION);
					_constants.Add(ASSIGNEERULE.Id, ASSIGNEERULE);
					_constants.Add(COMPONENTLIBRARY.Id, COMPONENTLIBRARY);
					_constants.Add(ERDIAGRAM.Id, ERDIAGRAM);
					_constants.Add(FORMCLASS.Id, FORMCLASS);
					_constants.Add(RENDERACTION.Id, RENDERACTION);
					_constants.Add(RENDERACTIONTARGET.Id, RENDERACTIONTARGET);
					_constants.Add(RENDERBEHAVIOUR.Id, RENDERBEHAVIOUR);
					_constants.Add(RENDERVALIDATION.Id, RENDERVALIDATION);
					_constants.Add(RULECLASS.Id, RULECLASS);
					_constants.Add(USERPROPERTY.Id, USERPROPERTY);
					_constants.Add(USERPOSITION.Id, USERPOSITION);
					_constants.Add(JOBLOG.Id, JOBLOG);
					_constants.Add(REASSIGNLOG.Id, REASSIGNLOG);
					_constants.Add(USERASSIGNCOUNT.Id, USERASSIGNCOUNT);
					_constants.Add(CUSTOMIZEDRESULT.Id, CUSTOMIZEDRESULT);
					_constants.Add(CUSTOMIZEDRESULTCOLUMN.Id, CUSTOMIZEDRESULTCOLUMN);
					_constants.Add(CASEPATH.Id, CASEPATH);
					_constants.Add(USERFIELD.Id, USERFIELD);
					_constants.Add(BAUSERGROUP.Id, BAUSERGROUP);
					_constants.Add(BAUSERGROUPFILTER.Id, BAUSERGROUPFILTER);
					_constants.Add(BAUSERGROUPCONDITION.Id, BAUSERGROUPCONDITION);
					_constants.Add(BAAUTHCONFIGURATION.Id, BAAUTHCONFIGURATION);
					_constants.Add(BAAUTHCONFIGURATIONGROUP.Id, BAAUTHCONFIGURATIONGROUP);
					_constants.Add(BAAUTHCONFIGURATIONROLE.Id, BAAUTHCONFIGURATIONROLE);
					_constants.Add(ASYNCHWORKITEM.Id, ASYNCHWORKITEM);
					_constants.Add(ASYNCHWIRETRY.Id, ASYNCHWIRETRY);
					_constants.Add(USERFIELDATTRIBUTETYPE.Id, USERFIELDATTRIBUTETYPE);
					_constants.Add(BAAUTHOBJECTTYPE.Id, BAAUTHOBJECTTYPE);
					_constants.Add(BAAUTHWEBPAGE.Id, BAAUTHWEBPAGE);
					_constants.Add(USERFIELDPARAMETERS.Id, USERFIELDPARAMETERS);
					_constants.Add(WFESCHEDULEDRANGE.Id, WFESCHEDULEDRANGE);
					_constants.Add(WFESCHEDULEDTIMERANGE.Id, WFESCHEDULEDTIMERANGE);
					_constants.Add(WFESCHEDULEDJOBS.Id, WFESCHEDULEDJOBS);
					_constants.Add(CUSTOMJOB.Id, CUSTOMJOB);
					_constants.Add(CUSTOMJOBDATA.Id, CUSTOMJOBDATA);
					_constants.Add(CUSTOMJOBSTEP.Id, CUSTOMJOBSTEP);
					_constants.Add(CUSTOMJOBSCHEDULE.Id, CUSTOMJOBSCHEDULE);
					_constants.Add(CUSTOMJOBLOG.Id, CUSTOMJOBLOG);
					_constants.Add(BAUSERGROUPUSER.Id, BAUSERGROUPUSER);
					_constants.Add(WFCASEUSER.Id, WFCASEUSER);
					_constants.Add(BAIMPLEMENTATIONJS.Id, BAIMPLEMENTATIONJS);
					_constants.Add(BAWPFILEPATH.Id, BAWPFILEPATH);
					_constants.Add(BAWPFILETHEME.Id, BAWPFILETHEME);
					_constants.Add(AUTHENTICATIONTYPE.Id, AUTHENTICATIONTYPE);
					_constants.Add(AUTHEVENTSUBTYPE.Id, AUTHEVENTSUBTYPE);
					_constants.Add(AUTHEVENTTYPE.Id, AUTHEVENTTYPE);
					_constants.Add(AUTHLOG.Id, AUTHLOG);
					_constants.Add(AUTHOPTION.Id, AUTHOPTION);
					// USERAUTH and USERPENDINGREQUEST, the tables named in the summary of
					// IAuthenticationServices, become reachable by id here. USERAUTHHISTORY is
					// added much further down, and that distance has no effect on lookup.
					_constants.Add(USERAUTH.Id, USERAUTH);
					_constants.Add(USERPENDINGREQUEST.Id, USERPENDINGREQUEST);
					_constants.Add(BIZSEQUENCE.Id, BIZSEQUENCE);
					_constants.Add(BIZSEQUENCEVALUE.Id, BIZSEQUENCEVALUE);
					_constants.Add(RADICATIONNUMBER.Id, RADICATIONNUMBER);
					_constants.Add(EXCEPTIONTRANSITION.Id, EXCEPTIONTRANSITION);
					_constants.Add(TRANSITIONTYPE.Id, TRANSITIONTYPE);
					_constants.Add(TASKPRECONDITION.Id, TASKPRECONDITION);
					_constants.Add(ENTITYSCHEMA.Id, ENTITYSCHEMA);
					_constants.Add(ENTITYSCHEMAXSL.Id, ENTITYSCHEMAXSL);
					_constants.Add(BAASSIGNATIONLOGTYPE.Id, BAASSIGNATIONLOGTYPE);
					_constants.Add(BAENTITYFORMLOG.Id, BAENTITYFORMLOG);
					_constants.Add(LDAPCONF.Id, LDAPCONF);
					_constants.Add(BABUSINESSPARAM.Id, BABUSINESSPARAM);
					_constants.Add(BAENVPARAMETER.Id, BAENVPARAMETER);
					_constants.Add(BATESTASSERTIONTYPE.Id, BATESTASSERTIONTYPE);
					_constants.Add(BASUSER.Id, BASUSER);
					_constants.Add(BATESTCASE.Id, BATESTCASE);
					_constants.Add(BATESTASSERTION.Id, BATESTASSERTION);
					_constants.Add(BATESTASSERTIONDETAIL.Id, BATESTASSERTIONDETAIL);
					_constants.Add(BATESTCASETASK.Id, BATESTCASETASK);
					_constants.Add(BATESTCASETASKXML.Id, BATESTCASETASKXML);
					_constants.Add(BATESTPATH.Id, BATESTPATH);
					_constants.Add(BATESTWFCASE.Id, BATESTWFCASE);
					_constants.Add(FORMTYPE.Id, FORMTYPE);
					_constants.Add(BAENVIRONMENT.Id, BAENVIRONMENT);
					_constants.Add(SYSTEM.Id, SYSTEM);
					_constants.Add(BABUSINESSPARAMVALUE.Id, BABUSINESSPARAMVALUE);
					_constants.Add(BAENVPARAMETERVALUE.Id, BAENVPARAMETERVALUE);
					_constants.Add(CLASSTYPE.Id, CLASSTYPE);
					_constants.Add(DWMEASURE.Id, DWMEASURE);
					_constants.Add(DWEVALUATIONTYPE.Id, DWEVALUATIONTYPE);
					_constants.Add(DWREPORT.Id, DWREPORT);
					_constants.Add(DWMEASUREQUALIFIER.Id, DWMEASUREQUALIFIER);
					_constants.Add(BASCOPEDEF.Id, BASCOPEDEF);
					_constants.Add(BASCOPEITEMDEF.Id, BASCOPEITEMDEF);
					_constants.Add(BAFILEUPLOAD.Id, BAFILEUPLOAD);
					_constants.Add(BAFILECONT.Id, BAFILECONT);
					_constants.Add(BAWICLOSED.Id, BAWICLOSED);
					_constants.Add(BAEXTENDEDLOG.Id, BAEXTENDEDLOG);
					_constants.Add(BAXPATHLOG.Id, BAXPATHLOG);
					_constants.Add(BASCOPE.Id, BASCOPE);
					_constants.Add(BAVOCABULARY.Id, BAVOCABULARY);
					_constants.Add(BADEFINITION.Id, BADEFINITION);
					_constants.Add(BAWPQUERY.Id, BAWPQUERY);
					_constants.Add(BAWPQUERYBUSINESSDATA.Id, BAWPQUERYBUSINESSDATA);
					_constants.Add(BAWPQUERYPROCESSDATA.Id, BAWPQUERYPROCESSDATA);
					_constants.Add(BAWPFOLDER.Id, BAWPFOLDER);
					_constants.Add(BAWPFOLDERCASE.Id, BAWPFOLDERCASE);
					_constants.Add(DWKPI.Id, DWKPI);
					_constants.Add(DWKPICONTEXT.Id, DWKPICONTEXT);
					_constants.Add(BAPOLICY.Id, BAPOLICY);
					_constants.Add(BAPOLICYRULE.Id, BAPOLICYRULE);
					_constants.Add(BAPRULECODE.Id, BAPRULECODE);
					_constants.Add(BAGACUBE.Id, BAGACUBE);
					_constants.Add(BAGADIMENSION.Id, BAGADIMENSION);
					_constants.Add(BAGAMEASURE.Id, BAGAMEASURE);
					_constants.Add(BAGAMEASUREAGGREGATE.Id, BAGAMEASUREAGGREGATE);
					_constants.Add(BAGADIMENSIONFILTER.Id, BAGADIMENSIONFILTER);
					_constants.Add(STOREDQUERYUSER.Id, STOREDQUERYUSER);
					_constants.Add(STOREDQUERYGROUP.Id, STOREDQUERYGROUP);
					_constants.Add(BAREPCONFIGURATION.Id, BAREPCONFIGURATION);
					_constants.Add(BAREPSCHEDULE.Id, BAREPSCHEDULE);
					_constants.Add(BAREPDATA.Id, BAREPDATA);
					_constants.Add(BAREPLOG.Id, BAREPLOG);
					_constants.Add(BAWPTHEME.Id, BAWPTHEME);
					_constants.Add(BATESTCASEEXECUTION.Id, BATESTCASEEXECUTION);
					_constants.Add(BARULECATEGORY.Id, BARULECATEGORY);
					// The BADPL entries come in pairs, a table followed by a matching DATA table.
					// Each member of a pair is added under its own Id, so both halves must be
					// listed for both to be found.
					_constants.Add(BADPLENVOPTION.Id, BADPLENVOPTION);
					// BADPLENVOPTION, just above, is a single entry with no DATA counterpart. The
					// pairs start with BADPLPRODBASELINE and run to BADPLDEVTOPRODDELIVERDATA, and
					// BADPLYDATABLOBS and BADPLYCONFIG follow them as single entries.
					_constants.Add(BADPLPRODBASELINE.Id, BADPLPRODBASELINE);
					_constants.Add(BADPLPRODBASELINEDATA.Id, BADPLPRODBASELINEDATA);
					_constants.Add(BADPLDEVBASELINE.Id, BADPLDEVBASELINE);
					_constants.Add(BADPLDEVBASELINEDATA.Id, BADPLDEVBASELINEDATA);
					_constants.Add(BADPLPRODTODEVREBASE.Id, BADPLPRODTODEVREBASE);
					_constants.Add(BADPLPRODTODEVREBASEDATA.Id, BADPLPRODTODEVREBASEDATA);
					_constants.Add(BADPLPRODTODEVMERGE.Id, BADPLPRODTODEVMERGE);
					_constants.Add(BADPLPRODTODEVMERGEDATA.Id, BADPLPRODTODEVMERGEDATA);
					_constants.Add(BADPLYPACKAGE.Id, BADPLYPACKAGE);
					_constants.Add(BADPLYPACKAGEDATA.Id, BADPLYPACKAGEDATA);
					_constants.Add(BADPLDEVTOPRODDELIVER.Id, BADPLDEVTOPRODDELIVER);
					_constants.Add(BADPLDEVTOPRODDELIVERDATA.Id, BADPLDEVTOPRODDELIVERDATA);
					_constants.Add(BADPLYDATABLOBS.Id, BADPLYDATABLOBS);
					_constants.Add(BADPLYCONFIG.Id, BADPLYCONFIG);
					_constants.Add(BADECISIONTABLE.Id, BADECISIONTABLE);
					_constants.Add(DWUSERSEMAPHORE.Id, DWUSERSEMAPHORE);
					_constants.Add(WORKINGTIMEUSERDATA.Id, WORKINGTIMEUSERDATA);
					_constants.Add(FACTLOGOPTYPE.Id, FACTLOGOPTYPE);
					_constants.Add(FACTLOG.Id, FACTLOG);
					_constants.Add(BAENVPARAMENTITYEX.Id, BAENVPARAMENTITYEX);
					_constants.Add(BAENVPARAMVALUEENTITYEX.Id, BAENVPARAMVALUEENTITYEX);
					_constants.Add(SECUENTIALASSIG.Id, SECUENTIALASSIG);
					_constants.Add(BAPOLICYCHANGES.Id, BAPOLICYCHANGES);
					_constants.Add(ENTITYBIZKEY.Id, ENTITYBIZKEY);
					_constants.Add(BAPOLICYVERSION.Id, BAPOLICYVERSION);
					_constants.Add(BAERRORCODE.Id, BAERRORCODE);
					_constants.Add(BAPOOL.Id, BAPOOL);
					_constants.Add(BAINTERFACETYPE.Id, BAINTERFACETYPE);
					_constants.Add(BAINTERFACE.Id, BAINTERFACE);
					_constants.Add(BAENVPARAMINT.Id, BAENVPARAMINT);
					_constants.Add(BAENVPARAMVALUEINT.Id, BAENVPARAMVALUEINT);
					_constants.Add(BAINTERFACEINSTANCE.Id, BAINTERFACEINSTANCE);
					_constants.Add(PROVIDER.Id, PROVIDER);
					_constants.Add(BAENVPARAMPROVIDER.Id, BAENVPARAMPROVIDER);
					_constants.Add(BAENVPARAMVALUEPROVIDER.Id, BAENVPARAMVALUEPROVIDER);
					_constants.Add(TASKSUBTYPE.Id, TASKSUBTYPE);
					_constants.Add(BADEPENDENCIESCACHE.Id, BADEPENDENCIESCACHE);
					_constants.Add(BADEPENDENCIESCACHEDETAIL.Id, BADEPENDENCIESCACHEDETAIL);
					_constants.Add(DWDIMENSION.Id, DWDIMENSION);
					_constants.Add(DWDIMENSIONCONTEXT.Id, DWDIMENSIONCONTEXT);
					_constants.Add(USERORG.Id, USERORG);
					_constants.Add(JOBRUNNING.Id, JOBRUNNING);
					_constants.Add(CUSTOMJOBRUNNING.Id, CUSTOMJOBRUNNING);
					_constants.Add(ASYNCHWORKITEMRUNNING.Id, ASYNCHWORKITEMRUNNING);
					_constants.Add(SCHEDRUNNINGSTATE.Id, SCHEDRUNNINGSTATE);
					_constants.Add(BATIMEZONE.Id, BATIMEZONE);
					_constants.Add(BAVCONTEXT.Id, BAVCONTEXT);
					_constants.Add(BAPRECONDITION.Id, BAPRECONDITION);
					_constants.Add(BAPRULETABLE.Id, BAPRULETABLE);
					_constants.Add(BAPOLICYITEM.Id, BAPOLICYITEM);
					_constants.Add(BAPOLICYITEMCONTEXT.Id, BAPOLICYITEMCONTEXT);
					_constants.Add(BAPDOCUMENTATION.Id, BAPDOCUMENTATION);
					_constants.Add(BAUSERSACTIVITY.Id, BAUSERSACTIVITY);
					_constants.Add(BAENVPARAMINTFLAGS.Id, BAENVPARAMINTFLAGS);
					_constants.Add(DWREPORTMEASURE.Id, DWREPORTMEASURE);
					_constants.Add(DWREPORTTAB.Id, DWREPORTTAB);
					_constants.Add(DWTABSLICER.Id, DWTABSLICER);
					_constants.Add(BAUSERDEFAULTWFCLASS.Id, BAUSERDEFAULTWFCLASS);
					// BAENVPARAMPROVIDERFLAGS and BAENVPARAMENTITYEXFLAGS are added apart from
					// BAENVPARAMPROVIDER and BAENVPARAMENTITYEX, which come earlier in the block.
					// Each FLAGS instance is its own entry under its own Id, and neither is
					// reached through the other.
					_constants.Add(BAENVPARAMPROVIDERFLAGS.Id, BAENVPARAMPROVIDERFLAGS);
					_constants.Add(BAENVPARAMENTITYEXFLAGS.Id, BAENVPARAMENTITYEXFLAGS);
					// The LG entries are added one by one like every other entry. Leaving one out
					// only removes that id from the lookup.
					_constants.Add(LGENTITYDATA.Id, LGENTITYDATA);
					_constants.Add(LGENTITYMETADATA.Id, LGENTITYMETADATA);
					_constants.Add(LGLANGUAGE.Id, LGLANGUAGE);
					_constants.Add(LGMDDATA.Id, LGMDDATA);
					_constants.Add(LGMETADATA.Id, LGMETADATA);
					_constants.Add(LGRESOURCE.Id, LGRESOURCE);
					_constants.Add(LGRESOURCEDATA.Id, LGRESOURCEDATA);
					// The LG run ends just above. From BARETURNURL on, the list returns to
					// unrelated names, so the note about LG entries covers only those seven lines.
					_constants.Add(BARETURNURL.Id, BARETURNURL);
					_constants.Add(USERAUTHHISTORY.Id, USERAUTHHISTORY);
					_constants.Add(FORMMD.Id, FORMMD);
					_constants.Add(ASYNCSTATE.Id, ASYNCSTATE);
					_constants.Add(BAGENERATORTABLE.Id, BAGENERATORTABLE);
					_constants.Add(BASCOPELOG.Id, BASCOPELOG);
					_constants.Add(BIZLETTERBINDING.Id, BIZLETTERBINDING);
					_constants.Add(BIZLETTERCONDITION.Id, BIZLETTERCONDITION);
					_constants.Add(MESSAGETEMPLATEBINDING.Id, MESSAGETEMPLATEBINDING);
					_constants.Add(MESSAGETEMPLATECONDITION.Id, MESSAGETEMPLATECONDITION);
					_constants.Add(GRDIMENSION.Id, GRDIMENSION);
					_constants.Add(BATRACE.Id, BATRACE);
					_constants.Add(BASCHEDULEOBJTYPE.Id, BASCHEDULEOBJTYPE);
					_constants.Add(BASCHEDULELOG.Id, BASCHEDULELOG);
					_constants.Add(BASCHEDULEDATA.Id, BASCHEDULEDATA);
					_constants.Add(BASCHEDULE.Id, BASCHEDULE);
					_constants.Add(BAMACROWIZARD.Id, BAMACROWIZARD);
					_constants.Add(BAINTERFACEPARAMS.Id, BAINTERFACEPARAMS);
					_constants.Add(BAINTERFACEERROR.Id, BAINTERFACEERROR);
					_constants.Add(BAWFCLASS_ENTITY.Id, BAWFCLASS_ENTITY);
					_constants.Add(BACASENOTE.Id, BACASENOTE);
					_constants.Add(GRREPORTSET.Id, GRREPORTSET);
					_constants.Add(GRDATE_OFFSET_TYPE.Id, GRDATE_OFFSET_TYPE);
					_constants.Add(GRUSERQUERY.Id, GRUSERQUERY);
					_constants.Add(GRCUSTOMPHASE.Id, GRCUSTOMPHASE);
					_constants.Add(GRPHASEINSTANCE.Id, GRPHASEINSTANCE);
					_constants.Add(BACOLLABFOLDER.Id, BACOLLABFOLDER);
					_constants.Add(BACOLLABPROCESS.Id, BACOLLABPROCESS);
					_constants.Add(BACOLLABDIAGRAM.Id, BACOLLABDIAGRAM);
					_constants.Add(BAUNICODEEXCEPTION.Id, BAUNICODEEXCEPTION);
					_constants.Add(BAFARMNODE.Id, BAFARMNODE);
					_constants.Add(BAWFCLASSQUERYFORM.Id, BAWFCLASSQUERYFORM);
					_constants.Add(BAFILEUPLOG.Id, BAFILEUPLOG);
					_constants.Add(BAPRESACTION.Id, BAPRESACTION);
					_constants.Add(BAEXTATTVALUE.Id, BAEXTATTVALUE);
					_constants.Add(BAPROJECT.Id, BAPROJECT);
					_constants.Add(BAECMREPPARAMETER.Id, BAECMREPPARAMETER);
					_constants.Add(BAECMFOLDERPARAMETER.Id, BAECMFOLDERPARAMETER);
					_constants.Add(BAECMREPOSITORY.Id, BAECMREPOSITORY);
					_constants.Add(BAECMFOLDER.Id, BAECMFOLDER);
					_constants.Add(BAECMREPPARAMETERVALUE.Id, BAECMREPPARAMETERVALUE);
					_constants.Add(BAECMFOLDERPARAMETERVALUE.Id, BAECMFOLDERPARAMETERVALUE);
					_constants.Add(BAECMMETADATA.Id, BAECMMETADATA);
					_constants.Add(BAECMATTRIB.Id, BAECMATTRIB);
					_constants.Add(BAMULTIINSTANCEPROPERTY.Id, BAMULTIINSTANCEPROPERTY);
					_constants.Add(BAMULTIINSTANCEGROUP.Id, BAMULTIINSTANCEGROUP);
					_constants.Add(GRUSERDIMENSION.Id, GRUSERDIMENSION);
					// BADPLTEMPLATEIMPORTLOG and its DATA table form one more table-and-DATA pair,
					// placed well away from the other BADPL pairs. As with those pairs, each half
					// needs its own line to be found by id.
					_constants.Add(BADPLTEMPLATEIMPORTLOG.Id, BADPLTEMPLATEIMPORTLOG);
					_constants.Add(BADPLTEMPLATEIMPORTLOGDATA.Id, BADPLTEMPLATEIMPORTLOGDATA);
					_constants.Add(BABIZAGICOMPONENT.Id, BABIZAGICOMPONENT);
					// The BACORRELATION entries are interleaved with the BAMESSAGE ones rather
					// than grouped. The order inside the block is free, because each Add depends
					// only on its own instance.
					_constants.Add(BACORRELATIONKEY.Id, BACORRELATIONKEY);
					_constants.Add(BAMESSAGEDEFINITION.Id, BAMESSAGEDEFINITION);
					_constants.Add(BAMESSAGETASKDEF.Id, BAMESSAGETASKDEF);
					_constants.Add(BACORRELATIONPROPERTY.Id, BACORRELATIONPROPERTY);
					_constants.Add(BACORRELATIONPROPBINDING.Id, BACORRELATIONPROPBINDING);
					// This is the last entry of the build. A new table belongs inside this if
					// block: an Add placed after the closing braces but before the return would
					// run on every read instead of once, and because it would sit outside the
					// lock, it would also run without serialization.
					_constants.Add(BACORRELATIONSUBSCRIPTION.Id, BACORRELATIONSUBSCRIPTION);
				}
				}

				// Returns the stored lookup itself, not a copy, whether it was built on this call
				// or on an earlier one.
				return _constants;
			}
		}

		#endregion
	}
}
