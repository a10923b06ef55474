/*
 * Shows a field value as a linked entity: once both a dependency container and a field value are
 * bound, it resolves a workspace client from the container, turns the value into an entity id,
 * fetches that entity and exposes its icon and name through bindable properties. The Container and
 * Value change callbacks both start the same refresh, so either may be set first. The loaded
 * entity is kept in a private field and reused by OpenCommand, which for a camera checks a
 * privilege and then either shows the camera or a toast.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using DryIoc;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Sdk.Rest.Client.Helpers;
using FieldValue = Lantedor.Mobile.Interfaces.Data.FieldValue;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Windows.Controls;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Extensions = Lantedor.Mobile.Windows.Controls.Extensions;

namespace Lantedor.Mobile.Correlation.Controls.Views
{
    [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
    [SuppressMessage("ReSharper", "AssignNullToNotNullAttribute")]
    [SuppressMessage("ReSharper", "SuggestBaseTypeForParameter")]
    public partial class FieldEntity : ExtendedContentView
    {
        public static readonly BindableProperty ContainerProperty =
            BindableProperty.Create("Container", typeof(IContainer), typeof(FieldEntity), null,
                                    BindingMode.OneWay, null, OnPropertyContainerChanged);

        public static readonly BindableProperty IconProperty =
            BindableProperty.Create("Icon", typeof(string), typeof(FieldEntity), null, BindingMode.OneWay);

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create("Text", typeof(string), typeof(FieldEntity), null, BindingMode.OneWay);

        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create("Value", typeof(FieldValue), typeof(FieldEntity), null,
                                    BindingMode.OneWay, null, OnPropertyValueChanged);

        /// <summary>
        /// Entity found by RefreshAsync; null until a lookup succeeds. Once set, the refresh guard
        /// skips all later work, so a later change of Value keeps showing the first entity.
        /// </summary>
        private Entity _entity;

        public FieldEntity()
        {
            // Created before InitializeComponent so any XAML binding to OpenCommand reads a
            // non-null command while the view is built.
            OpenCommand = new ActionCommand(OnCommandOpenExecute);
            InitializeComponent();
        }

        public IContainer Container
        {
            get => (IContainer)GetValue(ContainerProperty);
            set => SetValue(ContainerProperty, value);
        }

        public string Icon
        {
            get => (string)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public ActionCommand OpenCommand { get; }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public FieldValue Value
        {
            get => (FieldValue)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        private async void OnCommandOpenExecute()
        {
            try
            {
                // Only camera entities are acted on; a null entity or any other entity type falls
                // through and the command does nothing.
                switch (_entity)
                {
                    case CameraEntity camera:
                        // The camera is shown only if the entity grants this fixed privilege id;
                        // otherwise the else branch shows a toast.
                        var hasAccess = await camera.HasPrivilegesAsync(new() { new Guid("{6ab50ae5-c1b0-4c68-b95d-f5d31b1f6911}") });
                        if (hasAccess)
                        {
                            // IfUnresolved.ReturnDefault makes a missing registration give null
                            // instead of throwing, so the command then quietly does nothing.
                            var cameraPresenterService = Container?.Resolve<ICameraPresenterService>(IfUnresolved.ReturnDefault);
                            if (cameraPresenterService is not null)
                            {
                                await cameraPresenterService.ShowCameraFromEntities(new List<Entity> { camera });
                            }
                        }
                        else
                        {
                            var toastService = Container?.Resolve<IToastMessageService>(IfUnresolved.ReturnDefault);
                            toastService?.DisplayShortToast(ResourcesProvider.GetString("STR_INSUFFICIENT_PRIVILEGE_TO_VIEW_CAMERA"));
                        }
                        
                        break;
                }
            }
            catch (Exception ex)
            {
                // The method is async void, so this catch is where failures from the privilege
                // check or the presenter end up; they are traced and not rethrown.
                Application.Current.Trace("An error has occurred while opening video player", ex, this);
            }
        }

        private void OnContainerChanged()
        {
            RefreshAsync().FireAndForget();
        }

        private void OnValueChanged()
        {
            RefreshAsync().FireAndForget();
        }

        private async Task RefreshAsync()
        {
            // Runs only when both inputs are present and no entity has been loaded yet.
            if (_entity is null && Container is not null && Value is not null)
            {
                string icon = null;
                string text = null;
                Entity entity = null;
                
                var client = Container?.Resolve<IWorkspaceSecurityCenterClient>(IfUnresolved.ReturnDefault);
                if (client is not null)
                {
                    var entityId = Guid.Empty;
                    // The field value may hold a Guid or its string form; for example "abc" fails
                    // TryParse, entityId stays Guid.Empty and no fetch is made.
                    if (Value?.Value is Guid guid)
                    {
                        entityId = guid;
                    }
                    else if (Value?.Value is string idText && Guid.TryParse(idText, out var id))
                    {
                        entityId = id;
                    }

                    if (entityId != Guid.Empty)
                    {
                        entity = await client.GetEntityAsync<Entity>(entityId, new[] { "CameraSubType", "IsFederatedDirectory" });
                        if (entity is not null)
                        {
                            icon = entity.ToIcon().GetIcon();
                            text = entity.Name;
                        }
                    }
                }

                // Also reached when the client, id or entity is missing, which sets Icon and Text
                // to null and leaves _entity null, so a later Container or Value change tries
                // again.
                Icon = icon;
                Text = text;
                _entity = entity;
            }
        }

        /// <summary>
        /// BindableProperty calls this static callback with the owning object, which is cast back
        /// to reach the instance handler.
        /// </summary>
        private static void OnPropertyContainerChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as FieldEntity)?.OnContainerChanged();
        }

        private static void OnPropertyValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as FieldEntity)?.OnValueChanged();
        }
    }
}
