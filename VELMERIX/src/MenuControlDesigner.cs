/*
 * Gives MenuControl its design-time behaviour as a parent designer, exposing its MenuCommands as
 * associated components and hiding the designer grid.
 */
#region Using directives

using System.Collections.Generic;

using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

#endregion

namespace VELMERIX.Menus
{
    public class MenuControlDesigner : ParentControlDesigner
    {
        #region Properties
        public override System.Collections.ICollection AssociatedComponents
        {
            get
            {
                // Any control other than a MenuControl falls back to the base collection.
                if (Control is MenuControl)
                {
                    return (Control as MenuControl).MenuCommands;
                }
                return base.AssociatedComponents;
            }
        }

        /// <summary>
        /// Returning false keeps the designer from drawing its grid over the control's surface.
        /// </summary>
        protected override bool DrawGrid
        {
            get
            {
                return false;
            }
        }

        #endregion
    }
    
}
