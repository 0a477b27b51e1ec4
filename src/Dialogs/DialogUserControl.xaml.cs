/*
 * Dialog host control that callers await until its content is disabled.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace MiningTimer.Dialogs
{
	public partial class DialogUserControl : UserControl, IDialogUserControl
	{
		public DialogUserControl()
		{
			InitializeComponent();
		}

		public bool? DialogResult { get; set; }

		/// <summary>
		/// Polls every 100 ms until ContentPresenter is disabled, then always returns true. The
		/// dialog's outcome comes from the view model, not from this value.
		/// </summary>
		public async Task<bool?> ShowDialogAsync()
		{
			while (ContentPresenter.IsEnabled)
			{
				await Task.Delay(100);
			}

			return true;
		}

		object IDialogUserControl.DataContext
		{
			get
			{
				return this.DataContext;
			}
			set
			{
				this.DataContext = value;
			}
		}
	}
}
