using System;
using Xamarin.Forms;

namespace UnionBudget.Global
{
    public static class CustomSnackBar
    {
        /// <summary>
        /// Shows the message over the current page, the type as its title; the action, if any,
        /// runs once the user has dismissed it.
        /// </summary>
        public static async void ShowBar(string message, CustomSnackBarType type, Action action = null, string actionText = "")
        {
            await Application.Current.MainPage.DisplayAlert(type.ToString(), message, string.IsNullOrEmpty(actionText) ? ConstantClass.Ok : actionText);
            action?.Invoke();
        }
    }
}
