// Stands in for Microsoft.WindowsCE.Forms' InputPanel and InputMethod (the soft input panel of
// Windows CE). The input methods are the comma-separated names of the inputMethods line in the
// device folder's device.txt (see I60X0); nothing is drawn.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel : Component
    {
        public InputPanel() { }

        public InputPanel(IContainer container)
        {
            container.Add(this);
        }

        public bool Enabled { get; set; }

        public InputMethodCollection InputMethods
        {
            get { return new InputMethodCollection(Urovo.I60X0.Get("inputMethods", "键盘").Split(',')); }
        }

        public InputMethod CurrentInputMethod { get; set; }
    }

    public class InputMethod
    {
        internal InputMethod(string name) { Name = name; }

        public string Name { get; private set; }
    }

    public class InputMethodCollection : IEnumerable
    {
        private List<InputMethod> list = new List<InputMethod>();

        internal InputMethodCollection(string[] names)
        {
            foreach (string name in names)
                if (name.Trim().Length > 0)
                    list.Add(new InputMethod(name.Trim()));
        }

        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }
}
