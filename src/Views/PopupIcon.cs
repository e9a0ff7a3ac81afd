/*
 * Icon and button choices that a popup can be given.
 */
namespace Akuru.Views;

public enum PopupIcon { Info, Success, Warning, Error, Question }

public enum PopupButton { OK, YesNo }
