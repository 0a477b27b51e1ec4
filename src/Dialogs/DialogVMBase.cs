/*
 * Base view model for dialogs, holding a title, a message, the open state and a typed result.
 */
namespace MiningTimer.Dialogs
{
	public abstract class DialogVMBase<T> : BaseModel
	{
		private bool isOpen;

		public bool IsOpen
		{
			get => isOpen;
			private set
			{
				if (isOpen != value)
				{
					isOpen = value;
					NotifyPropertyChanged("IsOpen");
				}
			}
		}

		public string Title { get; set; }

      public string Message { get; set; }

		public T DialogResult { get; set; }

		public DialogVMBase()
			: this(string.Empty, string.Empty)
		{
		}

		public DialogVMBase(string message)
			: this(message, string.Empty)
		{
		}

		/// <summary>
		/// Every constructor ends here, so a new dialog always starts open.
		/// </summary>
		public DialogVMBase(string message, string title)
		{
			IsOpen = true;
			Title = title;
			Message = message;
		}

		/// <summary>
		/// Clears IsOpen, which raises its change notification, then stores the result that
		/// OpenDialog returns.
		/// </summary>
		public void CloseDialogWithResult(T result)
		{
			IsOpen = false;
			DialogResult = result;
		}
	}
}
