/*
 * Supplies the dependency-injection modules for the process modeler application: persistence,
 * business logic, simulation UI controls, modeler UI and service locators.
 */
using System.Collections.Generic;
using PrireNor.Commons.DependencyInjection.Applications;
using PrireNor.Commons.DependencyInjection.Modules;
using PrireNor.PM.BusinessLogic;
using PrireNor.PM.Persistence;
using PrireNor.PM.UI.Controls.Simulation;
using PrireNor.PM.UI.Simulation.WhatIf;


namespace PrireNor.PM.UI
{
	internal class ProcessModelerApplicationBuilder : IApplicationBuilder<ProcessModelerApplication>
	{
		public List<IModule> GetApplicationModules()
		{
			// A new list is built on every call, so a caller may add to or reorder it without
			// affecting any list returned earlier.
			var applicationModules = new List<IModule>();
			
			applicationModules.Add(new ModelerPersistenceModule());
			applicationModules.Add(new BusinessLogicModule());
			applicationModules.Add(new BPSimUIControlsModule());
			applicationModules.Add(new ModelerUIModule());
			applicationModules.Add(new ProcessModelerServiceLocatorsModule());
			
			return applicationModules;
		}
	}
}
