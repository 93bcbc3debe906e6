using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;

namespace Pelrevan.CONEXIOD.AppletToolBox
{
    #region Classes

    public class ThreadInfo
    {
        public Thread m_threadForCycle;
        public string m_targetValue;
        public string m_listBoxStatusValue;
        public string m_currentLoopValue;
    }
    
    /// <summary>
    /// Manages the mouse events for a control
    /// </summary>
    public class MouseEventManager
    {
        #region Private 

        private Dictionary<MouseButtons, Dictionary<MouseParametersMouseEvent, MouseEventHandler>> mouseEvents;
        private bool isDoubleClick;

        #endregion

        #region Properties

        public Dictionary<MouseButtons, Dictionary<MouseParametersMouseEvent, MouseEventHandler>> MouseEvents { get => mouseEvents; set => mouseEvents = value; }

        #endregion

        #region c'Tor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="control"></param>
        public MouseEventManager(Control control)
        {
            InitMouseEvents(control);
        }

        #endregion

        #region Private/ Public Function

        /// <summary>
        /// Initializes the mouseEvents structure 
        /// 
        /// Extra comments: 
        /// The structure is quite comlex akin to an object with two variables
        /// Each variable is also an object. The first variable being the 
        /// key and second variable the one which has associted functions
        /// with it.
        /// </summary>
        /// <param name="control"></param>
        private void InitMouseEvents(Control control)
        {
            // New Mouse events structure
            mouseEvents = new Dictionary<MouseButtons, Dictionary<MouseParametersMouseEvent, MouseEventHandler>>();

            // Loop through each type of mouse buttons
            foreach (MouseButtons btn in System.Enum.GetValues(typeof(MouseButtons)))
            {
                // Create a dictionary for mouse events
                Dictionary<MouseParametersMouseEvent, MouseEventHandler> buttonEvents = new Dictionary<MouseParametersMouseEvent, MouseEventHandler>();

                // Loop through each type of mouse events
                foreach (MouseParametersMouseEvent mme in System.Enum.GetValues(typeof(MouseParametersMouseEvent)))
                {
                    // Add an entry in for dictionary for each event
                    buttonEvents.Add(mme, null);
                }

                // Add the dictionary to the collection with the button as the lookup key
                mouseEvents.Add(btn, buttonEvents);
            }

            // Mouse event hookups
            control.MouseClick      += new MouseEventHandler(control_MouseClick);
            control.MouseDoubleClick+= new MouseEventHandler(control_MouseDoubleClick);
            control.MouseWheel      += new MouseEventHandler(control_MouseWheel);
            control.MouseDown       += new MouseEventHandler(control_MouseDown);
            control.MouseUp         += new MouseEventHandler(control_MouseUp);
        }

        /// <summary>
        /// Set all the mouse event dictionary values to null
        /// </summary>
        public void ClearMouseEvents()
        {
            // Loop through the dictionary
            foreach (MouseButtons btn in System.Enum.GetValues(typeof(MouseButtons)))
            {  
                // Loop through each type of mouse events
                foreach (MouseParametersMouseEvent mme in System.Enum.GetValues(typeof(MouseParametersMouseEvent)))
                {
                    mouseEvents[btn][mme] = null;
                }
            }
        }

        /// <summary>
        /// Converts a MouseButton types to MouseButtons types
        /// </summary>
        /// <param name="button"></param>
        /// <returns></returns>
        public static MouseButtons ConvertToMouseButtons(MouseParametersMouseButton button)
        {
            MouseButtons newButton = MouseButtons.None;

            switch (button)
            {
                case MouseParametersMouseButton.XButton1:
                    {
                        newButton = MouseButtons.XButton1;
                        break;
                    }
                case MouseParametersMouseButton.XButton2:
                    {
                        newButton = MouseButtons.XButton2;
                        break;
                    }
                case MouseParametersMouseButton.Left:
                    {
                        newButton = MouseButtons.Left;
                        break;
                    }
                case MouseParametersMouseButton.Middle:
                    {
                        newButton = MouseButtons.Middle;
                        break;
                    }
                case MouseParametersMouseButton.Right:
                    {
                        newButton = MouseButtons.Right;
                        break;
                    }
            }

            return newButton;
        }

        #endregion

        #region Mouse Events

        /// <summary>
        /// MouseWheel Event Handler
        /// 
        /// Extra comments: MouseWheel has no double detection or mouse click event unlike the 
        /// event handlers below - Hence why no checks are made. However MouseWheel happens to 
        /// have weirdness when it comes to the trackpad and the middle button on a mouse etc.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void control_MouseWheel(object sender, MouseEventArgs e)
        {
            // Handles trackpad normal scrolling behaviour regardless of button pressed
            if ((e.Delta > 0) && (mouseEvents[e.Button][MouseParametersMouseEvent.Wheelup] != null))
            {
                mouseEvents[e.Button][MouseParametersMouseEvent.Wheelup].Invoke(sender, e);
                return;
            }
            else if ((e.Delta < 0) && (mouseEvents[e.Button][MouseParametersMouseEvent.Wheeldown] != null))
            {
                mouseEvents[e.Button][MouseParametersMouseEvent.Wheeldown].Invoke(sender, e);
                return;
            }

            // Handles mouse wheel event if Delta up but not event subscribed to the button pressed
            if ((e.Delta > 0) && (mouseEvents[MouseButtons.Middle][MouseParametersMouseEvent.Wheelup] != null))
            {
                mouseEvents[MouseButtons.Middle][MouseParametersMouseEvent.Wheelup].Invoke(sender, e);
                return;
            }
            // Handles mouse wheel event if Delta down but not event subscribed to the button pressed
            else if ((e.Delta < 0) && (mouseEvents[MouseButtons.Middle][MouseParametersMouseEvent.Wheeldown] != null))
            {
                mouseEvents[MouseButtons.Middle][MouseParametersMouseEvent.Wheeldown].Invoke(sender, e);
                return;
            }
        }

        private void control_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            isDoubleClick = true;

            if (mouseEvents[e.Button][MouseParametersMouseEvent.DoubleClick] != null)
            {
                mouseEvents[e.Button][MouseParametersMouseEvent.DoubleClick].Invoke(sender, e);
            }
        }

        private void control_MouseClick(object sender, MouseEventArgs e)
        {
            isDoubleClick = false;

            // If double click subscribed then use Application.DoEvents
            // to determine if a double click is occuring
            if (mouseEvents[e.Button][MouseParametersMouseEvent.DoubleClick] != null)
            {
                Stopwatch stopWatch = new Stopwatch();
                stopWatch.Start();

                // Use the Stopwatch to check if double click is in the system time span
                // Also off loads the process - Not the best method but it works
                while ((stopWatch.ElapsedMilliseconds < SystemInformation.DoubleClickTime) && (isDoubleClick == false)) 
                {
                    Thread.Sleep(1); 
                    Application.DoEvents();
                }
            }

            // Standard Click E
            if ((isDoubleClick == false) && (mouseEvents[e.Button][MouseParametersMouseEvent.Click] != null))
            {
                mouseEvents[e.Button][MouseParametersMouseEvent.Click].Invoke(sender, e);
            }            
        }

        private void control_MouseDown(object sender, MouseEventArgs e)
        {
            if (mouseEvents[e.Button][MouseParametersMouseEvent.Down] != null)
            {
                mouseEvents[e.Button][MouseParametersMouseEvent.Down].Invoke(sender, e);
            }
        }

        private void control_MouseUp(object sender, MouseEventArgs e)
        {
            if (mouseEvents[e.Button][MouseParametersMouseEvent.Up] != null)
            {
                mouseEvents[e.Button][MouseParametersMouseEvent.Up].Invoke(sender, e);
            }
        }

        #endregion
    }

    #endregion

    #region Structures

    /// <summary>
    /// Holds Mouse Button/Event sent to us from XML
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.1432")]
    [System.ComponentModel.DesignerCategory("code")]
    public class MouseParameters : INotifyPropertyChanged
    {
        private MouseParametersMouseButton mouseButtonField;
        private bool mouseButtonFieldSpecified;
        private MouseParametersMouseEvent mouseEventField;
        private bool mouseEventFieldSpecified;

        [System.Xml.Serialization.XmlAttribute]
        public MouseParametersMouseButton MouseButton
        {
            get { return mouseButtonField; }
            set
            {
                mouseButtonField = value;
                RaisePropertyChanged("MouseButton");
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool MouseButtonSpecified
        {
            get { return mouseButtonFieldSpecified; }
            set
            {
                mouseButtonFieldSpecified = value;
                RaisePropertyChanged("MouseButtonSpecified");
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public MouseParametersMouseEvent MouseEvent
        {
            get { return mouseEventField; }
            set
            {
                mouseEventField = value;
                RaisePropertyChanged("MouseEvent");
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool MouseEventSpecified
        {
            get { return mouseEventFieldSpecified; }
            set
            {
                mouseEventFieldSpecified = value;
                RaisePropertyChanged("MouseEventSpecified");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.1432")]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public enum MouseParametersMouseButton
    {
        Left,
        Middle,
        Right,
        XButton1,
        XButton2,
    }

    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.1432")]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public enum MouseParametersMouseEvent
    {
        Click,
        DoubleClick,
        Down,
        Up,
        Wheelup,
        Wheeldown,
    }

    #endregion
}
