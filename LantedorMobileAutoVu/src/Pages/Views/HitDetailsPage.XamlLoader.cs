using System;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;

using Lantedor.Mobile.AutoVu.Common;
using Lantedor.Mobile.AutoVu.Pages.ViewModels;

namespace Lantedor.Mobile.AutoVu.Pages.Views
{
    public partial class HitDetailsPage : ExtendedContentPage
    {
        #region Xaml Cached Fields

        [System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] private Xamarin.Forms.TableSection _sectionGeneral;

        #endregion

        void __InitComponentRuntime()
        {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::Lantedor.Mobile.AutoVu.Pages.Views.HitDetailsPage));
            _sectionGeneral = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.TableSection>(this, "_sectionGeneral");
        }

        static (Int32, bool) GetHitType01(HitDetailsPageViewModel viewModel)
        {
            PlateHit plateHit;
            return (viewModel != null) && ((plateHit = viewModel.PlateHit) != null) ? (plateHit.HitType, true) : default(ValueTuple<Int32, bool>);
        }

        static void SetHitType01(HitDetailsPageViewModel viewModel, Int32 value)
        {
            PlateHit plateHit;
            if ((viewModel != null) && ((plateHit = viewModel.PlateHit) != null))
                plateHit.HitType = value;
        }

        static Object HitType01Source0(HitDetailsPageViewModel viewModel)
        {
            return viewModel;
        }

        static Object HitType01Source1(HitDetailsPageViewModel viewModel)
        {
            return viewModel.PlateHit;
        }

        static (ActionCommand, bool) GetAddToHotListCommand02(HitDetailsPageViewModel viewModel)
        {
            return viewModel != null ? (viewModel.AddToHotListCommand, true) : default(ValueTuple<ActionCommand, bool>);
        }

        static void SetAddToHotListCommand02(HitDetailsPageViewModel viewModel, ActionCommand value)
        {
            if (viewModel != null)
                viewModel.AddToHotListCommand = value;
        }

        static Object AddToHotListCommand02Source0(HitDetailsPageViewModel viewModel)
        {
            return viewModel;
        }

        static (ActionCommand<String>, bool) GetShowItemCommand03(HitDetailsPageViewModel viewModel)
        {
            return viewModel != null ? (viewModel.ShowItemCommand, true) : default(ValueTuple<ActionCommand<String>, bool>);
        }

        static void SetShowItemCommand03(HitDetailsPageViewModel viewModel, ActionCommand<String> value)
        {
            if (viewModel != null)
                viewModel.ShowItemCommand = value;
        }

        static Object ShowItemCommand03Source0(HitDetailsPageViewModel viewModel)
        {
            return viewModel;
        }

        static (ImageSource, bool) GetContextImage104(HitDetailsPageViewModel viewModel)
        {
            return viewModel != null ? (viewModel.ContextImage1, true) : default(ValueTuple<ImageSource, bool>);
        }

        static void SetContextImage104(HitDetailsPageViewModel viewModel, ImageSource value)
        {
            if (viewModel != null)
                viewModel.ContextImage1 = value;
        }

        static Object ContextImage104Source0(HitDetailsPageViewModel viewModel)
        {
            return viewModel;
        }

        static (ImageSource, bool) GetContextImage105(HitDetailsPageViewModel viewModel)
        {
            return viewModel != null ? (viewModel.ContextImage1, true) : default(ValueTuple<ImageSource, bool>);
        }

        static void SetContextImage105(HitDetailsPageViewModel viewModel, ImageSource value)
        {
            if (viewModel != null)
                viewModel.ContextImage1 = value;
        }

        static Object ContextImage105Source0(HitDetailsPageViewModel viewModel)
        {
            return viewModel;
        }

        static (ImageSource, bool) GetContextImage106(HitDetailsPageViewModel viewModel)
        {
            return viewModel != null ? (viewModel.ContextImage1, true) : default(ValueTuple<ImageSource, bool>);
        }

        static void SetContextImage106(HitDetailsPageViewModel viewModel, ImageSource value)
        {
            if (viewModel != null)
                viewModel.ContextImage1 = value;
        }

        static Object ContextImage106Source0(HitDetailsPageViewModel viewModel)
        {
            return viewModel;
        }

        static (Boolean, bool) GetSideBySide07(HitDetailsPageViewModel viewModel)
        {
            return viewModel != null ? (viewModel.SideBySide, true) : default(ValueTuple<Boolean, bool>);
        }

        static void SetSideBySide07(HitDetailsPageViewModel viewModel, Boolean value)
        {
            if (viewModel != null)
                viewModel.SideBySide = value;
        }

        static Object SideBySide07Source0(HitDetailsPageViewModel viewModel)
        {
            return viewModel;
        }

        static (ImageSource, bool) GetPlateImage108(HitDetailsPageViewModel viewModel)
        {
            return viewModel != null ? (viewModel.PlateImage1, true) : default(ValueTuple<ImageSource, bool>);
        }

        static void SetPlateImage108(HitDetailsPageViewModel viewModel, ImageSource value)
        {
            if (viewModel != null)
                viewModel.PlateImage1 = value;
        }

        static Object PlateImage108Source0(HitDetailsPageViewModel viewModel)
        {
            return viewModel;
        }

        static (Boolean, bool) GetSideBySide09(HitDetailsPageViewModel viewModel)
        {
            return viewModel != null ? (viewModel.SideBySide, true) : default(ValueTuple<Boolean, bool>);
        }

        static void SetSideBySide09(HitDetailsPageViewModel viewModel, Boolean value)
        {
            if (viewModel != null)
                viewModel.SideBySide = value;
        }

        static Object SideBySide09Source0(HitDetailsPageViewModel viewModel)
        {
            return viewModel;
        }

        static (PlateRead, bool) GetRead110(HitDetailsPageViewModel viewModel)
        {
            PlateHit plateHit;
            return (viewModel != null) && ((plateHit = viewModel.PlateHit) != null) ? (plateHit.Read1, true) : default(ValueTuple<PlateRead, bool>);
        }

        static void SetRead110(HitDetailsPageViewModel viewModel, PlateRead value)
        {
            PlateHit plateHit;
            if ((viewModel != null) && ((plateHit = viewModel.PlateHit) != null))
                plateHit.Read1 = value;
        }

        static Object Read110Source0(HitDetailsPageViewModel viewModel)
        {
            return viewModel;
        }

        static Object Read110Source1(HitDetailsPageViewModel viewModel)
        {
            return viewModel.PlateHit;
        }

        static (string, bool) GetRead1PlateText11(HitDetailsPageViewModel viewModel)
        {
            PlateHit plateHit;
            PlateRead read;
            return (viewModel != null) && ((plateHit = viewModel.PlateHit) != null) && ((read = plateHit.Read1) != null) ? (read.PlateText, true) : default(ValueTuple<string, bool>);
        }

        static Object Read1PlateText11Source0(HitDetailsPageViewModel viewModel)
        {
            return viewModel;
        }

        static Object Read1PlateText11Source1(HitDetailsPageViewModel viewModel)
        {
            return viewModel.PlateHit;
        }

        static Object Read1PlateText11Source2(HitDetailsPageViewModel viewModel)
        {
            return viewModel.PlateHit.Read1;
        }

        static (PlateRead, bool) GetRead112(HitDetailsPageViewModel viewModel)
        {
            PlateHit plateHit;
            return (viewModel != null) && ((plateHit = viewModel.PlateHit) != null) ? (plateHit.Read1, true) : default(ValueTuple<PlateRead, bool>);
        }

        static void SetRead112(HitDetailsPageViewModel viewModel, PlateRead value)
        {
            PlateHit plateHit;
            if ((viewModel != null) && ((plateHit = viewModel.PlateHit) != null))
                plateHit.Read1 = value;
        }

        static Object Read112Source0(HitDetailsPageViewModel viewModel)
        {
            return viewModel;
        }

        static Object Read112Source1(HitDetailsPageViewModel viewModel)
        {
            return viewModel.PlateHit;
        }

        static (DateTime, bool) GetRead1Timestamp13(HitDetailsPageViewModel viewModel)
        {
            PlateHit plateHit;
            PlateRead read;
            return (viewModel != null) && ((plateHit = viewModel.PlateHit) != null) && ((read = plateHit.Read1) != null) ? (read.Timestamp, true) : default(ValueTuple<DateTime, bool>);
        }

        static void SetRead1Timestamp13(HitDetailsPageViewModel viewModel, DateTime value)
        {
            PlateHit plateHit;
            PlateRead read;
            if ((viewModel != null) && ((plateHit = viewModel.PlateHit) != null) && ((read = plateHit.Read1) != null))
                read.Timestamp = value;
        }

        static Object Read1Timestamp13Source0(HitDetailsPageViewModel viewModel)
        {
            return viewModel;
        }

        static Object Read1Timestamp13Source1(HitDetailsPageViewModel viewModel)
        {
            return viewModel.PlateHit;
        }

        static Object Read1Timestamp13Source2(HitDetailsPageViewModel viewModel)
        {
            return viewModel.PlateHit.Read1;
        }

        static (Boolean, bool) GetSideBySide14(HitDetailsPageViewModel viewModel)
        {
            return viewModel != null ? (viewModel.SideBySide, true) : default(ValueTuple<Boolean, bool>);
        }

        static void SetSideBySide14(HitDetailsPageViewModel viewModel, Boolean value)
        {
            if (viewModel != null)
                viewModel.SideBySide = value;
        }

        static Object SideBySide14Source0(HitDetailsPageViewModel viewModel)
        {
            return viewModel;
        }

        static (ActionCommand<String>, bool) GetShowItemCommand15(HitDetailsPageViewModel viewModel)
        {
            return viewModel != null ? (viewModel.ShowItemCommand, true) : default(ValueTuple<ActionCommand<String>, bool>);
        }

        static void SetShowItemCommand15(HitDetailsPageViewModel viewModel, ActionCommand<String> value)
        {
            if (viewModel != null)
                viewModel.ShowItemCommand = value;
        }

        static Object ShowItemCommand15Source0(HitDetailsPageViewModel viewModel)
        {
            return viewModel;
        }

        static (ImageSource, bool) GetContextImage216(HitDetailsPageViewModel viewModel)
        {
            return viewModel != null ? (viewModel.ContextImage2, true) : default(ValueTuple<ImageSource, bool>);
        }

        static void SetContextImage216(HitDetailsPageViewModel viewModel, ImageSource value)
        {
            if (viewModel != null)
                viewModel.ContextImage2 = value;
        }

        static Object ContextImage216Source0(HitDetailsPageViewModel viewModel)
        {
            return viewModel;
        }

        static (ImageSource, bool) GetContextImage217(HitDetailsPageViewModel viewModel)
        {
            return viewModel != null ? (viewModel.ContextImage2, true) : default(ValueTuple<ImageSource, bool>);
        }

        static void SetContextImage217(HitDetailsPageViewModel viewModel, ImageSource value)
        {
            if (viewModel != null)
                viewModel.ContextImage2 = value;
        }

        static Object ContextImage217Source0(HitDetailsPageViewModel viewModel)
        {
            return viewModel;
        }

        static (ImageSource, bool) GetContextImage218(HitDetailsPageViewModel viewModel)
        {
            return viewModel != null ? (viewModel.ContextImage2, true) : default(ValueTuple<ImageSource, bool>);
        }

        static void SetContextImage218(HitDetailsPageViewModel viewModel, ImageSource value)
        {
            if (viewModel != null)
                viewModel.ContextImage2 = value;
        }

        static Object ContextImage218Source0(HitDetailsPageViewModel viewModel)
        {
            return viewModel;
        }

        static (ImageSource, bool) GetPlateImage219(HitDetailsPageViewModel viewModel)
        {
            return viewModel != null ? (viewModel.PlateImage2, true) : default(ValueTuple<ImageSource, bool>);
        }

        static void SetPlateImage219(HitDetailsPageViewModel viewModel, ImageSource value)
        {
            if (viewModel != null)
                viewModel.PlateImage2 = value;
        }

        static Object PlateImage219Source0(HitDetailsPageViewModel viewModel)
        {
            return viewModel;
        }

        static (ImageSource, bool) GetPlateImage220(HitDetailsPageViewModel viewModel)
        {
            return viewModel != null ? (viewModel.PlateImage2, true) : default(ValueTuple<ImageSource, bool>);
        }

        static void SetPlateImage220(HitDetailsPageViewModel viewModel, ImageSource value)
        {
            if (viewModel != null)
                viewModel.PlateImage2 = value;
        }

        static Object PlateImage220Source0(HitDetailsPageViewModel viewModel)
        {
            return viewModel;
        }

        static (PlateRead, bool) GetRead221(HitDetailsPageViewModel viewModel)
        {
            PlateHit plateHit;
            return (viewModel != null) && ((plateHit = viewModel.PlateHit) != null) ? (plateHit.Read2, true) : default(ValueTuple<PlateRead, bool>);
        }

        static void SetRead221(HitDetailsPageViewModel viewModel, PlateRead value)
        {
            PlateHit plateHit;
            if ((viewModel != null) && ((plateHit = viewModel.PlateHit) != null))
                plateHit.Read2 = value;
        }

        static Object Read221Source0(HitDetailsPageViewModel viewModel)
        {
            return viewModel;
        }

        static Object Read221Source1(HitDetailsPageViewModel viewModel)
        {
            return viewModel.PlateHit;
        }

        static (string, bool) GetRead2PlateText22(HitDetailsPageViewModel viewModel)
        {
            PlateHit plateHit;
            PlateRead read;
            return (viewModel != null) && ((plateHit = viewModel.PlateHit) != null) && ((read = plateHit.Read2) != null) ? (read.PlateText, true) : default(ValueTuple<string, bool>);
        }

        static Object Read2PlateText22Source0(HitDetailsPageViewModel viewModel)
        {
            return viewModel;
        }

        static Object Read2PlateText22Source1(HitDetailsPageViewModel viewModel)
        {
            return viewModel.PlateHit;
        }

        static Object Read2PlateText22Source2(HitDetailsPageViewModel viewModel)
        {
            return viewModel.PlateHit.Read2;
        }

        static (PlateRead, bool) GetRead223(HitDetailsPageViewModel viewModel)
        {
            PlateHit plateHit;
            return (viewModel != null) && ((plateHit = viewModel.PlateHit) != null) ? (plateHit.Read2, true) : default(ValueTuple<PlateRead, bool>);
        }

        static void SetRead223(HitDetailsPageViewModel viewModel, PlateRead value)
        {
            PlateHit plateHit;
            if ((viewModel != null) && ((plateHit = viewModel.PlateHit) != null))
                plateHit.Read2 = value;
        }

        static Object Read223Source0(HitDetailsPageViewModel viewModel)
        {
            return viewModel;
        }

        static Object Read223Source1(HitDetailsPageViewModel viewModel)
        {
            return viewModel.PlateHit;
        }

        static (DateTime, bool) GetRead2Timestamp24(HitDetailsPageViewModel viewModel)
        {
            PlateHit plateHit;
            PlateRead read;
            return (viewModel != null) && ((plateHit = viewModel.PlateHit) != null) && ((read = plateHit.Read2) != null) ? (read.Timestamp, true) : default(ValueTuple<DateTime, bool>);
        }
    }
}
