/*
 * Document screen hosting the user roles editor, with zoom disabled. When the screen closes with
 * unsaved edits in that editor, it asks whether to save. Cancel keeps the screen open, Yes saves
 * and keeps it open if saving fails, and No closes without saving.
 */
using System.ComponentModel;
using System.Windows;
using BelneLia.GalvaLia.Infrastructure;
using BelneLia.GalvaLia.Localization;
using BelneLia.Visualisation.CommonShell;
using IS.Core;
using Microsoft.Practices.Unity;

namespace BelneLia.GalvaLia.Shell
{
    public class AOTUserRolesScreen : ScreenDocumentControl
    {
        public static string FactoryKey => "AOTUserRolesScreenFactory";

        public AOTUserRolesScreen()
        {
            // The handler is attached in the constructor, so it is active before InitializeScreen
            // sets the content; until then Content is null and closing is not blocked.
            Closing += AOTUserRolesScreen_Closing;
            ZoomEnabled = false;
        }
        /// <summary>
        /// We check if there is any data modified or not when closing the screen.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AOTUserRolesScreen_Closing(object sender, CancelEventArgs e)
        {
            // There is nothing to confirm when the content is missing, is not the roles editor, or
            // has no unsaved changes.
            if (Content == null)
            {
                return;
            }
            if (!(Content is GlobalProperty_UserRoles userRole))
            {
                return;
            }
            if (!userRole.IsDirtyCheck())
            {
                return;
            }

            //Need to check if we need to save changes or not
            var rs = MessageBox.Show(AOTResource.MESSAGE_SAVE_USERS_ROLES,
                AOTResource.PROGRAM_NAME,
                MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
            if (rs == MessageBoxResult.Cancel)
            {
                e.Cancel = true;
                return;
            }

            // A No answer falls through here and the close goes ahead, discarding the edits.
            if (rs == MessageBoxResult.Yes)
            {
                if (!userRole.Save())
                {
                    e.Cancel = true;
                }
            }
        }

        public override void InitializeScreen(IUnityContainer container, ScreenSubject screenSubject, ScreenState screenState)
        {
            base.InitializeScreen(container, screenSubject, screenState);

            var control = new GlobalProperty_UserRoles();
            Header = AOTResource.GLOBAL_PROPERTY_USER_ROLES_NAME;
            Content = control;
            SetValue(AOTHelpProvider.HelpIdProperty, "11");
        }
    }
}
