/*
 * Shows a dialog view model inside a host ContentControl and awaits its closing. OpenDialog puts a
 * new DialogUserControl bound to the view model into the host and may blur a background element.
 * It then waits for the control to finish, removes the blur, empties the host and returns the view
 * model's DialogResult.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace MiningTimer.Dialogs
{
	public class DialogService : IDialogService
	{
		private ContentControl _contentControl;
		private UIElement _blurElement;

		public DialogService(ContentControl contentControl, UIElement blurElement = null)
		{
			this._contentControl = contentControl;
			this._blurElement = blurElement;
		}

		public async Task<T> OpenDialog<T>(DialogVMBase<T> vm)
		{
			var dialog = new DialogUserControl();
			_contentControl.Content = dialog;
			dialog.DataContext = vm;

			if (_blurElement != null)
			{
				// The effect must be assigned before the storyboard starts, so that the
				// Effect.Radius path below has an object to resolve against.
				_blurElement.Effect = new BlurEffect
				{
					Radius = 0,
					KernelType = KernelType.Gaussian
				};

				// Animates the blur radius from 0 to 4 over 0.3 seconds.
				var animation = new DoubleAnimation
				{
					To = 4,
					Duration = TimeSpan.FromSeconds(0.3)
				};

				var storyboard = new Storyboard();
				Storyboard.SetTarget(animation, _blurElement);
				Storyboard.SetTargetProperty(animation, new PropertyPath("Effect.Radius"));
				storyboard.Children.Add(animation);

				storyboard.Begin();
			}

			await dialog.ShowDialogAsync();

			if (_blurElement != null)
				_blurElement.Effect = null;

			_contentControl.Content = null;
			return vm.DialogResult;
		}
	}
}
