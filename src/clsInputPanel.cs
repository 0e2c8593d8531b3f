using System.Windows.Forms;


namespace BeldaNex
{
    /// <summary>
    ///This class serves the purpose of an invisible input panel which pops up
    ///when a control needs to get focus.  
    ///NOTE: This class alters the parent/child relationship of forms.
    /// </summary>
    public class clsInputPanel: Control
    {

        #region Global Variables & Constants
        
        private frmInputPanel mInputPanel;
        private Form mCallingForm;
        private bool mEnabled;
        #endregion

        /// <summary>
        /// Default Constructor
        /// </summary>
        public clsInputPanel()
        {
            mInputPanel   = new frmInputPanel();
            // The panel itself is the calling form, so the form being typed into stays enabled.
            mCallingForm  = mInputPanel;
        }

        /// <summary>
        /// This is a property for the set and get the show or hide the 
        /// calling form
        /// </summary>
        public new bool Enabled
        {
            set
            {	
                // Showing the panel disables the calling form; hiding it re-enables the form, shows
                // it again and hides the panel.
                if(value == true)
                {
                    mInputPanel.Show();
                    mInputPanel.BringToFront();
                    mCallingForm.Enabled = false;
                }
                else
                {
                    mCallingForm.Enabled = true;
                    mCallingForm.Show();
                    mInputPanel.Hide();
                }
                mInputPanel.Enabled = value;
                mEnabled = value;
            }
            get
            {
                return mEnabled;
            }
        }
    }
}
