/*
 * Holds a task's identifier, name, user name and domain. Unlike the other models, it raises
 * notifications itself rather than through SetField. Each setter compares the new string with the
 * stored one by value, returns early when they match, and otherwise stores it and calls Fire with
 * the property name.
 */
using System.ComponentModel;
using Prirenor.Injection.Attributes;

namespace Prirenor.AutoTesting.UI.Tool.Model
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class TaskModel : ModelBase, ITaskModel, INotifyPropertyChanged
    {
        private string _domain;
        private string _id;
        private string _taskName;
        private string _userName;

        public string Id
        {
            get { return _id; }
            set
            {
                // Setting Id to the same text twice fires only once. Going from null to an empty
                // string counts as a change, because == compares strings by value.
                if (_id == value) return;
                _id = value;
                Fire("Id");
            }
        }

        public string TaskName
        {
            get { return _taskName; }
            set
            {
                if (_taskName == value) return;
                _taskName = value;
                Fire("TaskName");
            }
        }

        public string UserName
        {
            get { return _userName; }
            set
            {
                if (_userName == value) return;
                _userName = value;
                Fire("UserName");
            }
        }

        public string Domain
        {
            get { return _domain; }
            set
            {
                if (_domain == value) return;
                _domain = value;
                Fire("Domain");
            }
        }
    }
}
