using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessLogic;
using PrireNor.PM.BusinessLogic.Command;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessEntities.Common;
using Xunit;

namespace PrireNor.PM.UI.Tests
{
    /// <summary>
    /// The modeler window as Main builds it (P4), and its model jobs run from its ribbon commands (J104).
    /// The user's settings folder is a temporary one (XDG_DATA_HOME).
    /// </summary>
    public class ModelerWindowTests : IDisposable
    {
        private readonly string _home = Path.Combine(Path.GetTempPath(), "modeler-" + Guid.NewGuid().ToString("N"));

        public ModelerWindowTests()
        {
            Directory.CreateDirectory(_home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _home);
        }

        public void Dispose()
        {
            try { Directory.Delete(_home, true); } catch (IOException) { }
        }

        private static T Field<T>(object form, string name)
        {
            for (Type t = form.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null) return (T)f.GetValue(form);
            }
            throw new MissingFieldException(name);
        }

        /// <summary>What a click on a ribbon item does: the item raises its Click.</summary>
        private static void Click(FrmModeler form, string item)
        {
            Field<BaseItem>(form, item).RaiseClick();
            Application.DoEvents();
        }

        /// <summary>Texts of the message windows the modeler showed; each is cancelled (the first start asks the user to register).</summary>
        private readonly System.Collections.Generic.List<string> _messages = new System.Collections.Generic.List<string>();

        private static string Texts(Control c) => c.Text + " " + string.Join(" ", c.Controls.Cast<Control>().Select(Texts));

        private FrmModeler Open()
        {
            var answer = new Timer { Interval = 300 };
            bool busy = false;
            answer.Tick += (s, e) =>
            {
                if (busy) return;
                busy = true;
                foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (open.Modal)
                    {
                        _messages.Add(Texts(open).Trim());
                        open.DialogResult = DialogResult.Cancel;
                    }
                }
                busy = false;
            };
            answer.Start();
            var form = new FrmModeler();
            form.Show();
            Application.DoEvents();
            return form;
        }

        [Fact]
        public void P4_TheModelerWindowOpensWithItsRibbonStencilAndPanels()
        {
            using (FrmModeler form = Open())
            {
                var ribbon = Field<RibbonControl>(form, "mainRibbon");
                Assert.True(form.Visible);
                Assert.NotEmpty(_messages);
                Assert.Equal(8, ribbon.Items.Count);
                Assert.Contains(Field<RibbonBar>(form, "rbModel").Items.Cast<BaseItem>(), i => i.Name == "btnNew");
                Assert.NotNull(Field<PrireNor.PM.UI.Controls.BpmnStencil>(form, "bpmnStencil").Parent);

                // A tab click shows its panel only.
                Click(form, "rtiView");
                Assert.True(Field<RibbonPanel>(form, "panView").Visible);
                Assert.False(Field<RibbonPanel>(form, "panHome").Visible);
            }
        }

        [Fact]
        public void J104_NewModelEditedUndoneRedoneSavedAndOpenedAgain()
        {
            string file = Path.Combine(_home, "Orders.bpm");
            Guid diagramId;
            using (FrmModeler form = Open())
            {
                Click(form, "btnNew");
                DiagramModel model = form.DiagramModel;
                Assert.NotNull(model);
                Collaboration diagram = model.Diagrams[0];
                diagramId = diagram.Id;

                // Two tasks dropped from the stencil and a sequence flow drawn between them: the
                // commands the diagram raises to the window.
                MethodInfo execute = typeof(FrmModeler).GetMethod("OnExecutingCommand", BindingFlags.Instance | BindingFlags.NonPublic);
                Func<float, GraphicalElementEventArgs> task = x =>
                {
                    var add = new GraphicalElementEventArgs(CommandType.AddElement.ToString(), diagram.Id);
                    add.ElementType = new ElementDescriptor { Type = ElementType.UserTask };
                    add.GraphicalProperties = new GraphicalProperties { X = x, Y = 100, Width = 90, Height = 60 };
                    return add;
                };
                execute.Invoke(form, new object[] { task(100) });
                execute.Invoke(form, new object[] { task(300) });
                UserTask[] tasks = BPMN20ModelUtil.GetElements(diagram).OfType<UserTask>().ToArray();
                Assert.Equal(2, tasks.Length);
                var flow = new ConnectingObjectEventArgs(CommandType.AddElement.ToString(), diagram.Id);
                flow.ElementType = new ElementDescriptor { Type = ElementType.SequenceFlow };
                flow.GraphicalProperties = new GraphicalProperties();
                flow.StartElementId = tasks[0].Id;
                flow.EndElementId = tasks[1].Id;
                execute.Invoke(form, new object[] { flow });
                Assert.Single(BPMN20ModelUtil.GetElements(diagram).OfType<SequenceFlow>());

                Click(form, "btnUndo");
                Assert.Empty(BPMN20ModelUtil.GetElements(diagram).OfType<SequenceFlow>());
                Click(form, "btnRedo");
                Assert.Single(BPMN20ModelUtil.GetElements(diagram).OfType<SequenceFlow>());

                // Saved where the model says (the Save As dialog sets the path the first time).
                model.Path = file;
                Click(form, "btnSave");
                Assert.True(File.Exists(file));
            }

            using (FrmModeler form = Open())
            {
                _messages.Clear();
                object opened = typeof(FrmModeler).GetMethod("OpenProject", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(form, new object[] { file });
                Assert.True((bool)opened, string.Join(" | ", _messages));
                Collaboration reopened = form.DiagramModel.Diagrams.Single(d => d.Id == diagramId);
                Assert.Equal(2, BPMN20ModelUtil.GetElements(reopened).OfType<UserTask>().Count());
                Assert.Single(BPMN20ModelUtil.GetElements(reopened).OfType<SequenceFlow>());
            }
        }
    }
}
