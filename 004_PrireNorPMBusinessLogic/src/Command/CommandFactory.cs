/*
 * Turns a command event-args object into an executable ICommand for a diagram model and element
 * manager. The public Create reads CommandName and parses it into a CommandType. It then checks
 * that the args object has the concrete type that command needs. Depending on the type, it builds
 * the command directly or hands off to a private overload for diagram, element or collection
 * commands. Collection commands call the public Create again for each child, so nested collections
 * become a tree of commands.
 */
using System;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.EventArgs;

namespace PrireNor.PM.BusinessLogic.Command
{
	/// <summary>
	/// Command factory, used for creating commands
	/// </summary>
	internal class CommandFactory
	{
		/// <summary>
		/// Invalid command arguments message
		/// </summary>
		public const string InvalidCommadArguments = "Invalid command arguments";

		#region Attributes

		/// <summary>
		/// Shared instance, created on the first read of Instance and returned on every later read.
		/// </summary>
		private static CommandFactory _instance;

		#endregion Attributes

		#region Properties

		/// <summary>
		/// Gets the single instance
		/// </summary>
		public static CommandFactory Instance
		{
			get
			{
				// The constructor is private, so this is the only place an instance is built.
				if (_instance == null)
				{
					_instance = new CommandFactory();
				}

				return _instance;
			}
		}

		#endregion Properties

		#region Constructors

		/// <summary>
		/// Command factory builder
		/// </summary>
		private CommandFactory()
		{
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// Creates a command
		/// </summary>
		/// <param name="commandArgs">Command construction arguments</param>
		/// <param name="diagramModel">Diagram model</param>
		/// <param name="elementManager">Element manager</param>
		/// <returns>Return a command</returns>
		public ICommand Create(BaseCommandEventArgs commandArgs, DiagramModel diagramModel, ElementManager elementManager)
		{
			//Is a valid command name
			if (!Enum.IsDefined(typeof(CommandType), commandArgs.CommandName))
			{
				// Enum.IsDefined with a string matches only exact member names, so a numeric
				// string such as "3" lands here even though Enum.Parse alone would accept it; a
				// null CommandName makes IsDefined throw ArgumentNullException instead.
				throw new ApplicationException("Invalid or not defined command name");
			}

			// Parsing cannot fail here because the name was just confirmed to be a defined member.
			CommandType commandType = (CommandType)Enum.Parse(typeof(CommandType), commandArgs.CommandName);

			switch (commandType)
			{
				case CommandType.AddDiagram:
				case CommandType.ChangeDiagramProperties:
				case CommandType.RemoveDiagram:
					// The as cast yields null when the args are not a DiagramEventArgs or a
					// subclass of it, and the check below turns that into an ArgumentException
					// rather than a later null reference.
					DiagramEventArgs diagramCommandArgs = commandArgs as DiagramEventArgs;

					if (diagramCommandArgs == null)
					{
						throw new ArgumentException(InvalidCommadArguments);
					} 
					// These three names must each have a case in the diagram overload, or that
					// overload's default throws.
					return Create(commandType, diagramCommandArgs, diagramModel, elementManager);

				case CommandType.AddElement:
				case CommandType.ChangeElementColor:
				case CommandType.ChangeElementFont:
				case CommandType.ChangeElementLocation:
				case CommandType.ChangeElementProperties:
				case CommandType.ChangeElementSize:
				case CommandType.ChangeElementType:
				case CommandType.RemoveElement:
				case CommandType.ReplaceElementText:
				case CommandType.ReplaceElementTextSpell:
                case CommandType.ChangeImageBorderVisible:
				
					GraphicalElementEventArgs elementCommandArgs = commandArgs as GraphicalElementEventArgs;
					
					if (elementCommandArgs == null)
					{
						throw new ArgumentException(InvalidCommadArguments);
					}
					
					// Every name listed above needs a case in the element overload; adding a
					// CommandType here without one there makes creation throw ArgumentException.
					return Create(commandType, elementCommandArgs, diagramModel, elementManager);

				case CommandType.CollectionCommand:
					CollectionCommandEventArgs collectionCommandArgs = commandArgs as CollectionCommandEventArgs;
					
					if(collectionCommandArgs == null)
					{
						throw new ArgumentException(InvalidCommadArguments);
					}

					// Builds the parent and, recursively, all of its children.
					return Create(collectionCommandArgs, diagramModel, elementManager);

				case CommandType.AttachEvent:
					AttachedEventEventArgs attachedEventArgs = commandArgs as AttachedEventEventArgs;

					if(attachedEventArgs == null)
					{
						throw new ArgumentException(InvalidCommadArguments);
					}

					// The remaining types map one to one onto a command class built directly from
					// the checked args.
					return new AttachEventCommand(attachedEventArgs, diagramModel, elementManager);

				case CommandType.ChangeConnector:
					ConnectingObjectEventArgs connectorConnectingObject = commandArgs as ConnectingObjectEventArgs;

					if(connectorConnectingObject == null)
					{
						throw new ArgumentException(InvalidCommadArguments);
					}

					return new ChangeConnectorCommand(connectorConnectingObject, diagramModel, elementManager);

				case CommandType.CutElements:
					ElementCollectionEventArgs elementCollectionArgs = commandArgs as ElementCollectionEventArgs;

					if(elementCollectionArgs == null)
					{
						throw new ArgumentException(InvalidCommadArguments);
					}
					return new CutCommand(elementCollectionArgs, diagramModel, elementManager);

				case CommandType.PasteElements:
					PasteEventArgs pasteElementsArgs = commandArgs as PasteEventArgs;

					if (pasteElementsArgs == null)
					{
						throw new ArgumentException(InvalidCommadArguments);
					}
					return new PasteCommand(pasteElementsArgs, diagramModel, elementManager);

				case CommandType.RefactorElements:
					RefactorEventArgs refactorArgs = commandArgs as RefactorEventArgs;
					if(refactorArgs == null)
					{
						throw new ArgumentException(InvalidCommadArguments);
					}
					return new RefactorElementsCommand(refactorArgs, diagramModel, elementManager);					

				default:
					// Reached by CommandType members that are defined but have no case here, so a
					// new enum member fails until it is added.
					throw new ArgumentException("Invalid command type: " + commandType);
			}
		}

		/// <summary>
		/// Creates a collection command
		/// </summary>
		/// <param name="commandArgs">Command construction arguments</param>
		/// <param name="diagramModel">Diagram model</param>
		/// <param name="elementManager">Element manager</param>
		/// <returns>Return a command</returns>
		private ICommand Create(CollectionCommandEventArgs commandArgs, DiagramModel diagramModel, ElementManager elementManager)
		{
			//Create the main command
			CollectionCommand commands = new CollectionCommand(commandArgs, diagramModel, elementManager);
			ICommand subCommand;
			
			//Create the subcommands
			foreach (BaseCommandEventArgs subCommandEventArgs in commandArgs.SubCommandEventArgs)
			{
				// Goes back through the public Create, so a child can itself be a collection, and
				// any invalid child args throws out of this loop with no command returned. For
				// example, a collection of one AddElement args and one nested collection of two
				// RemoveElement args yields a parent with two subcommands, the second holding two
				// of its own.
				subCommand = Create(subCommandEventArgs, diagramModel, elementManager);

				// Children keep the order of SubCommandEventArgs; an empty list gives a collection
				// command with no subcommands.
				commands.SubCommands.Add(subCommand);
			}
			
			return commands;
		}

		/// <summary>
		/// Creates a diagram command
		/// </summary>
		/// <param name="commandType">Command type</param>
		/// <param name="commandArgs">Command construction arguments</param>
		/// <param name="diagramModel">Diagram model</param>
		/// <param name="elementManager">Element manager</param>
		/// <returns>Return a command</returns>
		private ICommand Create(CommandType commandType, DiagramEventArgs commandArgs, DiagramModel diagramModel, ElementManager elementManager)
		{
			// Called only with the three diagram types filtered by the public Create.
			switch (commandType)
			{
				case CommandType.AddDiagram:
					return new AddDiagramCommand(commandArgs, diagramModel, elementManager);

				case CommandType.ChangeDiagramProperties:
					return new ChangeDiagramPropertiesCommand(commandArgs, diagramModel, elementManager);

				case CommandType.RemoveDiagram:
					return new RemoveDiagramCommand(commandArgs, diagramModel, elementManager);

				default:
					// Unreachable from the public Create while its diagram case list matches this
					// switch.
					throw new ArgumentException("Invalid command type: " + commandType);
			}
		}
		
		/// <summary>
		/// Creates a element command
		/// </summary>
		/// <param name="commandType">Command type</param>
		/// <param name="commandArgs">Command construction arguments</param>
		/// <param name="diagramModel">Diagram model</param>
		/// <param name="elementManager">Element manager</param>
		/// <returns>Return a command</returns>
		private ICommand Create(CommandType commandType, GraphicalElementEventArgs commandArgs, DiagramModel diagramModel, ElementManager elementManager)
		{
			// Called only with the element types filtered by the public Create.
			switch (commandType)
			{
				case CommandType.AddElement:
					return new AddElementCommand(commandArgs, diagramModel, elementManager);

				case CommandType.ChangeElementColor:
					return new ChangeElementColorCommand(commandArgs, diagramModel, elementManager);

				case CommandType.ChangeElementFont:
					return new ChangeElementFontCommand(commandArgs, diagramModel, elementManager);

				case CommandType.ChangeElementLocation:
					return new ChangeElementLocationCommand(commandArgs, diagramModel, elementManager);

				case CommandType.ChangeElementProperties:
					return new ChangeElementPropertiesCommand(commandArgs, diagramModel, elementManager);

				case CommandType.ChangeElementSize:
					return new ChangeElementSizeCommand(commandArgs, diagramModel, elementManager);

				case CommandType.ChangeElementType:
					return new ChangeElementTypeCommand(commandArgs, diagramModel, elementManager);

                case CommandType.ChangeImageBorderVisible:
					return new ChangeImageBorderVisibleCommand(commandArgs, diagramModel, elementManager);

				case CommandType.RemoveElement:
					return new RemoveElementCommand(commandArgs, diagramModel, elementManager);

				case CommandType.ReplaceElementText:
					return new ReplaceTextCommand(commandArgs, diagramModel, elementManager);

				case CommandType.ReplaceElementTextSpell:
					return new ReplaceTextSpellCommand(commandArgs, diagramModel, elementManager);

				default:
					// Unreachable from the public Create while both element case lists hold the
					// same eleven types.
					throw new ArgumentException("Invalid command type: " + commandType);
			}
		}

		#endregion Methods
	}
}
