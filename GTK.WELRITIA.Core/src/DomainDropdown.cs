using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ESRI.ArcGIS.Geodatabase;
using System.Collections;


namespace GTK.WELRITIA.Core
{
    /// <summary>
    /// A UserControl that encapsules the update of ESRI Domain based dropdowns. 
    /// The coded values are kept in a list parallel to the dropdown's items.
    /// </summary>
    public partial class DomainDropdown : UserControl
    {
        /// <summary>
        /// Creates the control.
        /// </summary>
        public DomainDropdown()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Initialize the dropdown for a specific ArcSDE domain
        /// </summary>
        /// <param name="wrk">Current wrkspace</param>
        /// <param name="domainname">Encoded domain name</param>
        public void InitDomain( IWorkspace wrk, string domainname )
        {
            // Both the coded values and the combo box items from an earlier call are cleared, so
            // the two lists keep lining up by index.
            domainValues.Clear();
            comboBox1.Items.Clear();
            IDomain DmKoodit = Domains.GetDomainByName( wrk, domainname );
            // When the domain is not found the control stays not Ready and the list is left empty.
            if ( DmKoodit == null ) return;
            // A domain that is not a coded value domain gives null here and the loop below throws
            // after Ready is already set.
            ICodedValueDomain codedDomain = DmKoodit as ICodedValueDomain;
            Ready = true;
            for ( int i = 0; i < codedDomain.CodeCount; i++ )
            {
                comboBox1.Items.Add( codedDomain.get_Name( i ) );
                // Names and codes are added in the same order so that the combo box index is also
                // the index into domainValues.
                domainValues.Add( codedDomain.get_Value( i ) ); 
            }
            
                       
        }
        /// <summary>
        /// Holds the code for each combo box item at the same index; Value and the change event
        /// read it by SelectedIndex.
        /// </summary>
        private System.Collections.ArrayList domainValues = new System.Collections.ArrayList();

        /// <summary>
        /// Returns the value (Code) of the ArcSDE domain based on the selected text.
        /// </summary>
        public object Value
        {
            get
            {
                if ( comboBox1.SelectedIndex > -1 )
                    return domainValues[comboBox1.SelectedIndex];
                else return null;
            }
        }

        private ContentsChangedEventHandler mContentsChange;
        /// <summary>
        /// Handlers are added and removed with a compare-and-swap loop, the same lock-free pattern
        /// the compiler uses for field-like events, so concurrent subscribers never lose each
        /// other.
        /// </summary>
        public event ContentsChangedEventHandler ContentsChangedEvent
        {
            add
            {
                ContentsChangedEventHandler current = mContentsChange;
                ContentsChangedEventHandler previous;
                do
                {
                    previous = current;
                    ContentsChangedEventHandler value2 = (ContentsChangedEventHandler) Delegate.Combine( previous, value );
                    current = System.Threading.Interlocked.CompareExchange<ContentsChangedEventHandler>( ref mContentsChange, value2, previous );
                } while ( current != previous );
            }
            remove
            {
                ContentsChangedEventHandler current = mContentsChange;
                ContentsChangedEventHandler previous;
                do
                {
                    previous = current;
                    ContentsChangedEventHandler value2 = (ContentsChangedEventHandler) Delegate.Remove( previous, value );
                    current = System.Threading.Interlocked.CompareExchange<ContentsChangedEventHandler>( ref this.mContentsChange, value2, previous );
                } while ( current != previous );
            }
        }

        /// <summary>
        /// Clearing the selection (index -1) raises no event, so listeners never receive a null
        /// value from here.
        /// </summary>
        private void comboBox1_SelectedIndexChanged( object sender, EventArgs e )
        {
            if ( comboBox1.SelectedIndex > -1 )
                OnContentsChange( domainValues[comboBox1.SelectedIndex] );
        }

        public bool Ready
        {
            get;
            set;
        }

        public void OnContentsChange( object NewValue )
        {
            // The handler is copied to a local first so that a handler removed on another thread
            // between the check and the call cannot cause a null call.
            ContentsChangedEventHandler contentsChangeHandler = this.mContentsChange;
            if ( contentsChangeHandler != null )
                contentsChangeHandler( NewValue );
        }

        public override string Text
        {
            get
            {
                return this.comboBox1.Text;
            }
            set
            {
                this.comboBox1.Text = value;

            }
        }

        public int SelectedIndex
        {
            get
            {
                return this.comboBox1.SelectedIndex;
            }
            set
            {
                this.comboBox1.SelectedIndex = value;
            }
        }
    }
}
