using Helpers;
using System;
using System.Windows;
using System.Windows.Input;

namespace NortaTia.ViewModel {
/// <summary>
/// view model for progress window for loading of dynamic tree
/// </summary>
public class WaitWindowViewModel : ObservableObject
{
/// <summary>
/// function is called if cancel button is pressed
/// </summary>
private Action _OnCloseFunction;
/// <summary>
/// window wich recives view model
/// </summary>
private Window _window;
/// <summary>
/// parent window to postion child window
/// </summary>
private Window _parentWindow;
/// <summary>
/// text to show during loading
/// </summary>
private string _statusText;
/// <summary>
/// is button visible or not
/// </summary>
private bool _buttonVisibility;
/// <summary>
/// command called when the window is loaded
/// </summary>
private ICommand _onLoadCommand;
/// <summary>
/// command of the cancel button
/// </summary>
private ICommand _clickCommand;

/// <summary>
/// constructor used if no cancel button requested
/// </summary>
/// <param name="parentWindow">parent window</param>
public WaitWindowViewModel(Window parentWindow)
{
_parentWindow = parentWindow;
ButtonVisibility = false;
// With no cancel function stored, OnCancelClicked would throw on Invoke. The button is hidden for
// this reason.
_OnCloseFunction = null;
}

/// <summary>
/// constructor used if cancel button is required 
/// </summary>
/// <param name="onCloseFunction">reference to cancel function</param>
/// <param name="parentWindow">parent window reference</param>
public WaitWindowViewModel(Action onCloseFunction, Window parentWindow)
{
_OnCloseFunction = onCloseFunction;
_parentWindow = parentWindow;
ButtonVisibility = true;
GC.SuppressFinalize(this);
}

/// <summary>
/// destructor; suppressed by the constructor that takes a cancel function
/// </summary>
~WaitWindowViewModel()
{
// The finalizer runs on the finalizer thread at an unpredictable time. It is suppressed when a
// cancel function is given, so that function is never invoked from here.
_OnCloseFunction?.Invoke();
}

/// <summary>
/// status text visible to the user, get/set
/// </summary>
public string StatusText
{
get
{
return _statusText;
}

set
{
SetProperty(ref _statusText, value);
}
}
/// <summary>
/// visibility of the button, get/set
/// </summary>
public bool ButtonVisibility
{
get
{
return _buttonVisibility;
}

set
{
SetProperty(ref _buttonVisibility, value);
}
}
/// <summary>
/// method called when window is opened, get/set
/// </summary>
public ICommand OnLoadCommand
{
get
{
// This is a new command on every read, and it discards any value assigned through the setter.
_onLoadCommand = new RelayCommand<Window>(OnLoadWindow);
return _onLoadCommand;
}

set
{
_onLoadCommand = value;
}
}

/// <summary>
/// relay command for the cancel button, get/set
/// </summary>
public ICommand ClickCommand
{
get
{
// Like OnLoadCommand, this getter replaces any command assigned through the setter.
_clickCommand = new RelayCommand<object>((x) => OnCancelClicked());
return _clickCommand;
}

set
{
_clickCommand = value;
}
}

/// <summary>
/// on load for the window, which has been created
/// </summary>
/// <param name="window">window to be opened</param>
public void OnLoadWindow(Window window)
{
// _window stays null until the load command runs, and OnCancelClicked depends on it.
_window = window;

//center dialog loading window on main window
_window.Top = _parentWindow.Top + (_parentWindow.Height / 2) - (_window.Height / 2);
// The centring uses Width and Height. Example: parent Left 100, Width 800, child Width 200 gives a
// child Left of 100 + 400 − 100 = 400.
_window.Left = _parentWindow.Left + (_parentWindow.Width / 2) - (_window.Width / 2);
}

/// <summary>
/// invokes the cancel function and closes the window
/// </summary>
public void OnCancelClicked()
{
// The cancel function runs before the window closes.
_OnCloseFunction.Invoke();
_window.Close();
}
}
}
