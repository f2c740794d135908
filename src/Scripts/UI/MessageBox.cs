namespace BriveTor.DevTools.MessageBox
{
    /// <summary>A message box: the message dialog (ModalWindowPanel) shows it.</summary>
    public class MessageBoxComponent
    {
        public class MessageBoxModel
        {
            /// <summary>
            /// cancelButtonTitle names the one button; every other button and action is passed as
            /// null.
            /// </summary>
            public string title, message, cancelButtonTitle;

            /// <summary>Shows the message with its one button, in a scrolling view when <paramref name="useScrollview"/>.</summary>
            public void SpawnMessageBox(bool useScrollview) =>
                ModalWindowPanel.current.Show(title, null, message, cancelButtonTitle, null, null, null, null, null, useScrollview);
        }
    }
}
