/*
 * Builds a resource dictionary of four data templates in code, each producing a vertical stack of
 * labels bound by property name to a ProcedureStepAnsweredActivityItem. Every template starts with
 * the same header row of action type, time and user name. The templates then differ only in which
 * of the step name, option name, next step name and comment row follow that header.
 */
using Lantedor.Mobile.MissionControl.Pages.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.MissionControl.DataTemplates
{
    /// <summary>
    /// Represents the view of a <see cref="Pages.ViewModels.ProcedureStepAnsweredActivityItem"/>.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProcedureStepAnsweredTemplate : ResourceDictionary
    {
        public ProcedureStepAnsweredTemplate()
        {
            // The string keys are how the templates are looked up from this dictionary; each
            // DataTemplate calls its factory again whenever content is created, so no view is
            // shared between items.
            Add("ProcedureStepAnsweredOptionTemplate", new DataTemplate(CreateOptionView));
            Add("ProcedureStepAnsweredNextStepTemplate", new DataTemplate(CreateNextStepView));
            Add("ProcedureStepAnsweredStepTemplate", new DataTemplate(CreateStepView));
            Add("ProcedureStepAnsweredCommentTemplate", new DataTemplate(CreateCommentOnlyView));
        }

        private static object CreateOptionView()
        {
            var layout = new StackLayout();
            // Only this view binds Padding, so the item's Padding value affects the option layout
            // alone; the other three keep the default padding.
            layout.SetBinding(Layout.PaddingProperty, nameof(ProcedureStepAnsweredActivityItem.Padding));
            layout.Children.Add(CreateHeader());
            layout.Children.Add(CreateLabel(nameof(ProcedureStepAnsweredActivityItem.StepName)));
            layout.Children.Add(CreateLabel(nameof(ProcedureStepAnsweredActivityItem.OptionName)));
            layout.Children.Add(CreateComment());
            return layout;
        }

        private static object CreateNextStepView()
        {
            var layout = new StackLayout();
            layout.Children.Add(CreateHeader());
            // Shows the next step's name only, with no comment row.
            layout.Children.Add(CreateLabel(nameof(ProcedureStepAnsweredActivityItem.NextStepName)));
            return layout;
        }

        private static object CreateStepView()
        {
            var layout = new StackLayout();
            layout.Children.Add(CreateHeader());
            layout.Children.Add(CreateLabel(nameof(ProcedureStepAnsweredActivityItem.StepName)));
            layout.Children.Add(CreateComment());
            return layout;
        }

        private static object CreateCommentOnlyView()
        {
            // Header and comment row only, with no step or option name.
            var layout = new StackLayout();
            layout.Children.Add(CreateHeader());
            layout.Children.Add(CreateComment());
            return layout;
        }

        private static View CreateHeader()
        {
            // Built anew on each call, so every layout gets its own header instances instead of
            // sharing one view.
            var header = new StackLayout { Orientation = StackOrientation.Horizontal };
            header.Children.Add(CreateLabel(nameof(ProcedureStepAnsweredActivityItem.ActionType)));
            header.Children.Add(CreateLabel(nameof(ProcedureStepAnsweredActivityItem.ActivityTime)));
            header.Children.Add(CreateLabel(nameof(ProcedureStepAnsweredActivityItem.UserName)));
            return header;
        }

        private static View CreateComment()
        {
            var comment = new StackLayout { Orientation = StackOrientation.Horizontal };
            // Places the prefix label before the comment text on one horizontal row.
            comment.Children.Add(CreateLabel(nameof(ProcedureStepAnsweredActivityItem.CommentPrefix)));
            comment.Children.Add(CreateLabel(nameof(ProcedureStepAnsweredActivityItem.Comment)));
            return comment;
        }

        private static Label CreateLabel(string path)
        {
            var label = new Label();
            // Using nameof at the call sites keeps these binding paths in step with the item's
            // property names at compile time.
            label.SetBinding(Label.TextProperty, path);
            return label;
        }
    }
}
