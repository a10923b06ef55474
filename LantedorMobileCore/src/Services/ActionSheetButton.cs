namespace Lantedor.Mobile.Core.Services
{
    /// <summary>
    /// Action sheet button.
    /// </summary>
    public class ActionSheetButton : Prism.Services.ActionSheetButton
    {
    }

    /// <summary>
    /// Action sheet button with a return value
    /// </summary>
    public class ActionSheetButton<T> : Prism.Services.ActionSheetButton<T>
    {
    }
}
