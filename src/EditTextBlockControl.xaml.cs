/*
 * A user control that switches between showing text and editing it in a text box, driven by
 * IsEditMode. Entering edit mode copies the displayed text into the edit box, focuses it and
 * selects all of it. Leaving edit mode runs SubmitCommand with SubmitCommandParameter when that
 * command can execute. Edit mode ends on Return, or when focus moves to anything but the edit
 * button; a click on the edit button toggles it either way.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiningTimer
{
  /// <summary>
  /// Interaction logic for EditTextBlockControl.xaml
  /// </summary>
  public partial class EditTextBlockControl : UserControl
  {
    public static readonly DependencyProperty TextProperty =
      DependencyProperty.Register("Text", typeof(string), typeof(EditTextBlockControl),
      new PropertyMetadata((string)null));

    public string Text
    {
      get { return (string)GetValue(TextProperty); }
      set { SetValue(TextProperty, value); }
    }

    /// <summary>
    /// Binds two-way by default, so a plain binding writes edits back to its source without setting
    /// Mode.
    /// </summary>
    public static readonly DependencyProperty EditTextProperty =
      DependencyProperty.Register("EditText", typeof(string), typeof(EditTextBlockControl),
      new FrameworkPropertyMetadata((string)null,
      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    public string EditText
    {
      get { return (string)GetValue(EditTextProperty); }
      set { SetValue(EditTextProperty, value); }
    }

    public static readonly DependencyProperty EditMinWidthProperty =
      DependencyProperty.Register("EditMinWidth", typeof(double), typeof(EditTextBlockControl),
      new PropertyMetadata(0.0));

    public double EditMinWidth
    {
      get { return (double)GetValue(EditMinWidthProperty); }
      set { SetValue(EditMinWidthProperty, value); }
    }

    public static readonly DependencyProperty IsEditModeProperty =
      DependencyProperty.Register("IsEditMode", typeof(bool), typeof(EditTextBlockControl),
      new PropertyMetadata(false));

    /// <summary>
    /// The side effects below live only in this CLR wrapper. WPF bindings, styles and animations
    /// set the dependency property directly and skip them, so edit mode must be switched through
    /// this setter for the text to load and the submit to run.
    /// </summary>
    public bool IsEditMode
    {
      get { return (bool)GetValue(IsEditModeProperty); }
      set
      {
        SetValue(IsEditModeProperty, value);
        if (IsEditMode)
        {
          // Editing always starts from the displayed text, overwriting whatever the edit box held
          // from an earlier edit.
          EditTextItem.Text = ShowTextItem.Text;
          Keyboard.Focus(EditTextItem);
          EditTextItem.SelectAll();
        }
        else
        {
          // Submit runs on every false assignment, even one made while already out of edit mode.
          // It is skipped silently when no command is set or when CanExecute returns false.
          if (SubmitCommand != null && SubmitCommand.CanExecute(SubmitCommandParameter))
            SubmitCommand.Execute(SubmitCommandParameter);
        }
      }
    }

    public static readonly DependencyProperty EditButtonMarginProperty =
      DependencyProperty.Register("EditButtonMargin", typeof(Thickness), typeof(EditTextBlockControl),
      new PropertyMetadata(new Thickness()));

    public Thickness EditButtonMargin
    {
      get { return (Thickness)GetValue(EditButtonMarginProperty); }
      set { SetValue(EditButtonMarginProperty, value); }
    }

    public static readonly DependencyProperty EditButtonDefaultVisibilityProperty =
      DependencyProperty.Register("EditButtonDefaultVisibility", typeof(Visibility), typeof(EditTextBlockControl),
      new PropertyMetadata(Visibility.Hidden));

    public Visibility EditButtonDefaultVisibility
    {
      get { return (Visibility)GetValue(EditButtonDefaultVisibilityProperty); }
      set { SetValue(EditButtonDefaultVisibilityProperty, value); }
    }

    public static readonly DependencyProperty TextTrimmingProperty =
      DependencyProperty.Register("TextTrimming", typeof(TextTrimming), typeof(EditTextBlockControl),
      new PropertyMetadata(TextTrimming.None));

    public TextTrimming TextTrimming
    {
      get { return (TextTrimming)GetValue(TextTrimmingProperty); }
      set { SetValue(TextTrimmingProperty, value); }
    }

    public static readonly DependencyProperty StartEditCommandProperty =
      DependencyProperty.Register("StartEditCommand", typeof(ICommand), typeof(EditTextBlockControl),
      new PropertyMetadata(null));

    public ICommand StartEditCommand
    {
      get { return (ICommand)GetValue(StartEditCommandProperty); }
      set { SetValue(StartEditCommandProperty, value); }
    }

    public static readonly DependencyProperty StartEditCommandParameterProperty =
      DependencyProperty.Register("StartEditCommandParameter", typeof(object), typeof(EditTextBlockControl),
      new PropertyMetadata(null));

    public object StartEditCommandParameter
    {
      get { return GetValue(StartEditCommandParameterProperty); }
      set { SetValue(StartEditCommandParameterProperty, value); }
    }

    public static readonly DependencyProperty SubmitCommandProperty =
      DependencyProperty.Register("SubmitCommand", typeof(ICommand), typeof(EditTextBlockControl),
      new PropertyMetadata(null));

    public ICommand SubmitCommand
    {
      get { return (ICommand)GetValue(SubmitCommandProperty); }
      set { SetValue(SubmitCommandProperty, value); }
    }

    public static readonly DependencyProperty SubmitCommandParameterProperty =
      DependencyProperty.Register("SubmitCommandParameter", typeof(object), typeof(EditTextBlockControl),
      new PropertyMetadata(null));

    public object SubmitCommandParameter
    {
      get { return GetValue(SubmitCommandParameterProperty); }
      set { SetValue(SubmitCommandParameterProperty, value); }
    }

    public EditTextBlockControl()
    {
      InitializeComponent();
    }

    private void EditTextItem_LostFocus(object sender, RoutedEventArgs e)
    {
      // If the box has been emptied, it is refilled with the displayed text, so blanking the field
      // and leaving it reverts to the shown value.
      if (EditTextItem.Text.Length == 0)
          EditTextItem.Text = ShowTextItem.Text;
      // When focus moves to the edit button, edit mode stays on and the button's mouse-up toggle
      // ends it once. Otherwise this handler would end it and the toggle would then turn it back
      // on.
      if (!EditButton.IsKeyboardFocused)
        IsEditMode = false;
    }

    private void EditTextItem_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      // Return ends the edit. The event is not marked handled, so it still reaches the text box.
      if (e.Key == Key.Return)
        IsEditMode = false;
    }

    private void EditButton_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      // A click while viewing starts editing; a click while editing ends it and submits.
      IsEditMode = !IsEditMode;
    }
  } // class EditTextBlockControl
} // namespace MiningTimer
