/*
 * Provides three attached bool properties for TextBox elements: select all text on focus, move
 * focus on Enter, and clear logical focus when keyboard focus leaves. Each property's change
 * callback subscribes its handlers when set to true and unsubscribes them when set to false,
 * ignoring other element types. WPF calls the callback only when the value changes, so setting
 * true again does not add a second handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiningTimer
{
    public class TextBoxBehavior
    {
        // select all text when TextBox got focus
        public static readonly DependencyProperty SelectAllTextOnFocusProperty =
            DependencyProperty.RegisterAttached("SelectAllTextOnFocus",
                typeof(bool),
                typeof(TextBoxBehavior),
                new UIPropertyMetadata(false, OnSelectAllTextOnFocusChanged));

        public static bool GetSelectAllTextOnFocus(TextBox textBox)
        {
            return (bool)textBox.GetValue(SelectAllTextOnFocusProperty);
        }

        public static void SetSelectAllTextOnFocus(TextBox textBox, bool value)
        {
            textBox.SetValue(SelectAllTextOnFocusProperty, value);
        }

        private static void OnSelectAllTextOnFocusChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // Targets that are not a TextBox get no handlers, though the value is still stored on
            // them.
            if (!(d is TextBox textBox))
            {
                return;
            }

            if (!(e.NewValue is bool))
            {
                return;
            }

            if ((bool)e.NewValue)
            {
                // GotFocus selects the text; the mouse handler keeps a click from immediately
                // replacing that selection with a caret.
                textBox.GotFocus += SelectAll;
                textBox.PreviewMouseDown += IgnoreMouseButton;
            }
            else
            {
                textBox.GotFocus -= SelectAll;
                textBox.PreviewMouseDown -= IgnoreMouseButton;
            }
        }

        private static void SelectAll(object sender, RoutedEventArgs e)
        {
            if (!(e.OriginalSource is TextBox textBox))
            {
                return;
            }

            textBox.SelectAll();
        }

        private static void IgnoreMouseButton(object sender, MouseButtonEventArgs e)
        {
            // A click passes through only for an editable box that already holds keyboard focus,
            // so a focused box can still place the caret. For an unfocused box, or any read-only
            // box, the press is swallowed and focus is set directly, which selects all through
            // GotFocus.
            if (!(sender is TextBox textBox) ||
                !textBox.IsReadOnly && textBox.IsKeyboardFocusWithin)
            {
                return;
            }

            e.Handled = true;
            textBox.Focus();
        }

        // enter key moves focus
        public static readonly DependencyProperty EnterAsTabProperty =
            DependencyProperty.RegisterAttached("EnterAsTab",
                typeof(bool),
                typeof(TextBoxBehavior),
                new UIPropertyMetadata(false, OnEnterAsTabChanged));

        public static bool GetEnterAsTab(TextBox textBox)
        {
            return (bool)textBox.GetValue(EnterAsTabProperty);
        }

        public static void SetEnterAsTab(TextBox textBox, bool value)
        {
            textBox.SetValue(EnterAsTabProperty, value);
        }

        private static void OnEnterAsTabChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var textBox = d as TextBox;
            if (textBox == null) return;
            if (!(e.NewValue is Boolean)) return;

            if ((Boolean)e.NewValue)
            {
                textBox.PreviewKeyDown += TextBox_PreviewKeyDown;
            }
            else
            {
                textBox.PreviewKeyDown -= TextBox_PreviewKeyDown;
            }
        }

        private static void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Return moves focus to the next element in tab order; the key event is not marked
            // handled, so it still continues its route.
            if (e.Key == Key.Return)
            {
                if (!(sender is TextBox textBox))
                {
                    return;
                }

                var tr = new TraversalRequest(FocusNavigationDirection.Next);
                textBox.MoveFocus(tr);
            }
        }

        // clear logical focus in the focus scope when keyboard focus is lost
        public static readonly DependencyProperty LogicalFollowKeyboardFocusProperty =
            DependencyProperty.RegisterAttached("LogicalFollowKeyboardFocus",
                typeof(bool),
                typeof(TextBoxBehavior),
                new UIPropertyMetadata(false, OnLogicalFollowKeyboardFocusChanged));

        public static bool GetLogicalFollowKeyboardFocus(TextBox textBox)
        {
            return (bool)textBox.GetValue(LogicalFollowKeyboardFocusProperty);
        }

        public static void SetLogicalFollowKeyboardFocus(TextBox textBox, bool value)
        {
            textBox.SetValue(LogicalFollowKeyboardFocusProperty, value);
        }

        private static void OnLogicalFollowKeyboardFocusChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var textBox = d as TextBox;
            if (textBox == null) return;
            if (!(e.NewValue is Boolean)) return;

            if ((Boolean)e.NewValue)
            {
                textBox.LostKeyboardFocus += TextBox_LostKeyboardFocus;
            }
            else
            {
                textBox.LostKeyboardFocus -= TextBox_LostKeyboardFocus;
            }
        }

        private static void TextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                // Clearing the focused element of the enclosing focus scope keeps logical focus
                // from staying on this box after keyboard focus moves elsewhere.
                FocusManager.SetFocusedElement(
                    FocusManager.GetFocusScope(textBox), null);
            }
        }
    }
}
