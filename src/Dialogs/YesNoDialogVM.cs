/*
 * Yes/No dialog view model whose two commands close it with the matching DialogResults value.
 */
namespace MiningTimer.Dialogs
{
   public class YesNoDialogVM : DialogVMBase<DialogResults>
   {
      public RelayCommand YesCommand { get; private set; }
      public RelayCommand NoCommand { get; private set; }


      public YesNoDialogVM()
          : this(string.Empty, string.Empty)
      {
      }
      
      public YesNoDialogVM(string message)
          : this(message, string.Empty)
      {
      }
      /// <summary>
      /// All constructors lead here, and the base call opens the dialog. Each command ignores its
      /// parameter and closes the dialog with Yes or No.
      /// </summary>
      public YesNoDialogVM(string message, string title)
          : base(message, title)
      {
          YesCommand = new RelayCommand(o =>
          {
              Yes();
          });
          NoCommand = new RelayCommand(o =>
          {
              No();
          });
      }

      private void Yes()
      {
          CloseDialogWithResult(DialogResults.Yes);
      }
      private void No()
      {
          CloseDialogWithResult(DialogResults.No);
      }
  }
}
