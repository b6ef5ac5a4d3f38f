namespace PrireNor.PM.UI
{
	using PrireNor.Commons.ServiceLocator;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using PrireNor.Commons.Collections.Comparers;
	

	//Auto generated with Prirenor.PM.Updater tool
	//All the class must be the same format, in a convenessional 
	//way the rest of classes must define the methods:
	//public static IEnumerable<IServiceLocatorTypeBinding> PmpLegalServiceLocatorTypes
	//and
	//public static IEnumerable<IServiceLocatorTypeBinding> GetServiceLocatorTypes()
	//Please ensure in your classes use the same format
	//In order to support unit testing and the service locator
	//Create your service locator types using conventions
	//
	//For instance Interface IFirstService, BowFirstServiceLocator: create and put these binging in
	//the if sentence After commented themself with //Added code by the developer	    
	internal static class ProcessModelerServiceLocatorsTypes
	{
		//Don't change this tag {520CC972-B7E9-4d61-BE31-6236D294C3C8}			
		//<<<<Do not edit this part of code, this code is automatically generated>>>
		private static readonly List<IServiceLocatorTypeBinding> BasServiceLocatorTypes = new List<IServiceLocatorTypeBinding>
		                                                                                  	{
																								  new ServiceLocatorTypeBinding<PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.IBPSimElementParametersFacade,
																									global::PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PafElementParametersFacadeServiceLocator>(),
																								  new ServiceLocatorTypeBinding<PrireNor.PM.BusinessEntities.Interfaces.IBpmn20UtilFacade,
																									global::PrireNor.PM.BusinessEntities.Interfaces.Bpmn20UtilFacadeServiceLocator>(),
																								  new ServiceLocatorTypeBinding<PrireNor.PM.BusinessEntities.Interfaces.ISimulationPreferences,
																									global::PrireNor.PM.BusinessEntities.Interfaces.SimulationPreferencesServiceLocator>(),
																								  new ServiceLocatorTypeBinding<PrireNor.PM.BusinessLogic.Util.BPSim.ISimulationUtilFacade,
																									global::PrireNor.PM.BusinessLogic.Util.BPSim.SimulationUtilFacadeServiceLocator>(),
																								  new ServiceLocatorTypeBinding<
																									PrireNor.PM.BusinessEntities.Interfaces.Simulation.IDefinitionsAdapter,
																									global::PrireNor.PM.BusinessEntities.Interfaces.Simulation.DefinitionsAdapterServiceLocator>(),
																								  new ServiceLocatorTypeBinding<
																									PrireNor.PM.UI.Simulation.Diagram.View.ISimulationDiagramViewFactory,
																									global::PrireNor.PM.UI.Simulation.Diagram.View.SimulationDiagramViewFactoryServiceLocator>(),
																								  new ServiceLocatorTypeBinding<
																										PrireNor.PM.UI.Simulation.Ribbon.View.ISimulationRibbonViewFactory,
																										global::PrireNor.PM.UI.Simulation.Ribbon.View.SimulationRibbonViewFactoryServiceLocator>()
		                                                                                  	};
		//Don't edit this tag {520CC972-B7E9-4d61-BE31-6236D294C3C8}

	
		//Add any new service locator types in the following order:
		//The first new service locator types go inside the next if sentence
		//The second new service locator types go inside tne next if sentence
		//if there are more service locators continue with the same
		//convention.
		//
		//Please read the convention:
		//All service locator type must inherit from IServiceLocatorTypeBinding
		//All service locator member in the InnerServiceLocatorTypes list must
		//be a ServiceLocatorType

		private static List<IServiceLocatorTypeBinding> _serviceLocatorTypes = null;
		internal static List<IServiceLocatorTypeBinding> GetServiceLocatorTypes()
		{
			if (_serviceLocatorTypes == null)
			{
				_serviceLocatorTypes = new List<IServiceLocatorTypeBinding>();
				//Don't change this tag {7164A8E7-E6FE-4fb6-A8F0-61B660FDF8D0}
				_serviceLocatorTypes.AddRange(BasServiceLocatorTypes);
				//Don't change this tag {7164A8E7-E6FE-4fb6-A8F0-61B660FDF8D0}

				//Added code by the developer		
				//Removing possible repeated service locators types
				ConvertEqualityComparer<IServiceLocatorTypeBinding, Type> signatureServiceLocatorBindingComparer =
                            new ConvertEqualityComparer<IServiceLocatorTypeBinding, Type>(serviceLocatorBind => serviceLocatorBind.ServiceType);
			    _serviceLocatorTypes = _serviceLocatorTypes.Distinct(signatureServiceLocatorBindingComparer).ToList();
                
			}
		    return _serviceLocatorTypes;
		}
	}
}
