namespace Lantedor.Mobile.MissionControl.DataTemplates
{
    using System;
    using System.Reflection;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("DataTemplates/ProcedureStepAnsweredTemplate.xaml")]
    public partial class ProcedureStepAnsweredTemplate : global::Xamarin.Forms.ResourceDictionary {
        public ProcedureStepAnsweredTemplate() {
            InitializeComponent();
        }
        
        /// <summary>
        /// When a resource loader or XAML file provider supplies this file, it is loaded from XAML
        /// at run time and the code built objects below are skipped.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent() {
            if (global::Xamarin.Forms.Internals.ResourceLoader.IsEnabled
                && global::Xamarin.Forms.Internals.ResourceLoader.CanProvideContentFor(new global::Xamarin.Forms.Internals.ResourceLoader.ResourceLoadingQuery {
                    AssemblyName = typeof(ProcedureStepAnsweredTemplate).GetTypeInfo().Assembly.GetName(), 
                    ResourcePath = "DataTemplates/ProcedureStepAnsweredTemplate.xaml", 
                    Instance = this
                })) {
                this.__InitComponentRuntime();
                return;
            }
            if ((Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider != null) 
                    && (Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider(this.GetType()) != null))
            {
                this.__InitComponentRuntime();
                return;
            }
            Lantedor.Mobile.Windows.Controls.Converters.DateTimeToLocalTimeConverter dateTimeToLocalTimeConverter;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(dateTimeToLocalTimeConverter = new global::Lantedor.Mobile.Windows.Controls.Converters.DateTimeToLocalTimeConverter(), new global::System.Uri("DataTemplates/ProcedureStepAnsweredTemplate.xaml;assembly=Lantedor.Mobile.MissionControl.Module" +
                    "", global::System.UriKind.RelativeOrAbsolute), 12, 6);
            Lantedor.Mobile.UI.Core.Converters.EnumToBoolConverter enumToBoolConverter;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(enumToBoolConverter = new global::Lantedor.Mobile.UI.Core.Converters.EnumToBoolConverter(), new global::System.Uri("DataTemplates/ProcedureStepAnsweredTemplate.xaml;assembly=Lantedor.Mobile.MissionControl.Module" +
                    "", global::System.UriKind.RelativeOrAbsolute), 13, 6);
            global::Xamarin.Forms.DataTemplate answeredTemplate;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(answeredTemplate = new global::Xamarin.Forms.DataTemplate(), new global::System.Uri("DataTemplates/ProcedureStepAnsweredTemplate.xaml;assembly=Lantedor.Mobile.MissionControl.Module" +
                    "", global::System.UriKind.RelativeOrAbsolute), 15, 6);
            global::Lantedor.Mobile.MissionControl.DataTemplates.ProcedureStepAnsweredTemplate root;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(root = this, new global::System.Uri("DataTemplates/ProcedureStepAnsweredTemplate.xaml;assembly=Lantedor.Mobile.MissionCont" +
                    "rol.Module", global::System.UriKind.RelativeOrAbsolute), 2, 2);
            var nameScope = new global::Xamarin.Forms.Internals.NameScope();
            root.Add("DateTimeToLocalTimeConverter", dateTimeToLocalTimeConverter);
            root.Add("EnumToBoolConverter", enumToBoolConverter);
            {
                var templateToLoad = answeredTemplate;
                var templateLoader = new AnsweredTemplateLoader() {parentValues = new object[2] { answeredTemplate, root }, root = root,};
                ((global::Xamarin.Forms.Internals.IDataTemplate)templateToLoad).LoadTemplate = new global::System.Func<object>(templateLoader.LoadDataTemplate);
            }
            root.Add("ProcedureStepAnsweredTemplate", answeredTemplate);
        }
        
        private void __InitComponentRuntime() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ProcedureStepAnsweredTemplate));
        }
        
        private sealed partial class AnsweredTemplateLoader {
            /// <summary>
            /// Holds the answered template and then this dictionary, in that order.
            /// </summary>
            internal object[] parentValues;
            internal ProcedureStepAnsweredTemplate root;
            
            public AnsweredTemplateLoader() {
            }
        }
    }
}
