using Lantedor.Workspace.Attributes;

[assembly: global::System.Runtime.CompilerServices.InternalsVisibleToAttribute("Lantedor.Mobile.Correlation.Windows")]
[assembly: global::System.Runtime.CompilerServices.InternalsVisibleToAttribute("Lantedor.Mobile.Correlation.Windows.Main")]
[assembly: global::System.Runtime.CompilerServices.InternalsVisibleToAttribute("Lantedor.Mobile.Core.Module, PublicKey=002400000480000094000000060200000024000052" +
        "534131000400000100010063fece3fc8742c88522c051ad4cd39ccbb703084dd4cab6a6ccb9d89a0" +
        "fc42c7295c256b0b96351bd9bef715e3a94a725fb8e96084d9b3671b0f6528814d0b84d311b2f8b9" +
        "3c91c32036ec8f04a7b36487f41b0dd3ebe6b100b0aceb3cc27315ba295f7f85721ed7780b45eb0d" +
        "b7075decfb1adbecfea844a3f4dbc3")]
[assembly:Feature(typeof(Lantedor.Mobile.Correlation.Components.Widgets.Views.IncidentWidget), Lantedor.Mobile.Windows.Controls.Widgets.Views.WidgetsFeature.CallCenter)]
[assembly:Feature(typeof(Lantedor.Mobile.Correlation.Components.MapSearchers.DatumMapSearcher), Lantedor.Workspace.Components.Maps.MapsFeature.MapSearcher)]
