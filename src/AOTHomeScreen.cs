/*
 * Home screen that shows a HomeForm with zoom disabled. On every configuration update event it
 * asks that form to reload its background image from the current configuration.
 */
using System;
using BelneLia.GalvaLia.Infrastructure;
using BelneLia.Visualisation.CommonShell;
using Microsoft.Practices.Unity;

namespace BelneLia.GalvaLia.Shell
{
    public class AOTHomeScreen : AOTBasicScreen
    {
        public static string FactoryKey => "AOTHomeScreenFactory";

        public AOTHomeScreen()
        {
            ZoomEnabled = false;
        }

        private HomeForm form;
        public override void InitializeScreen(IUnityContainer container, ScreenSubject screenSubject, ScreenState screenState)
        {
            base.InitializeScreen(container, screenSubject, screenState);

            form = new HomeForm();
            Header = "Home";
            Content = form;
            EventAggregator.GetEvent<AOTUpdateConfigurationEvent>().Subscribe(UpdateConfiguration);
        }

        /// <summary>
        /// form is only set in InitializeScreen, so the null check ignores an update that arrives
        /// before initialization.
        /// </summary>
        private void UpdateConfiguration(AOTUpdateConfigurationEventArgs obj)
        {
            if (form != null)
            {
                form.ReLoadBackground();
            }
        }
    }
}
