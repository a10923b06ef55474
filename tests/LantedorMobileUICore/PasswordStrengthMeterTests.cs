/*
 * Checks the strength meter's boxes for a weak and a strong password, using the real strength
 * service found by its type name in the services assembly.
 */
using System;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.UI.Core.Components.ViewModels;
using Lantedor.Tests.MobileCore;
using Xunit;

namespace Lantedor.Tests.MobileUICore
{
    public class PasswordStrengthMeterTests
    {
        [Fact]
        public void WeakPasswordFillsOneBoxAndStrongPasswordFillsAll()
        {
            FormsPlatform.Init();
            // The service the application registers for IPasswordStrengthService.
            var serviceType = typeof(IPasswordStrengthService).Assembly.GetType("Lantedor.Mobile.Core.Services.PasswordStrengthService");
            // nonPublic: true lets Activator use the type's parameterless constructor even when
            // that constructor is not public.
            var service = (IPasswordStrengthService)Activator.CreateInstance(serviceType, nonPublic: true);
            var meter = new PasswordStrengthMeterControlViewModel(service);

            meter.DisplayPasswordStrength("password");

            Assert.Equal(PasswordStrengthMeter.VeryWeak, meter.PasswordStrengthBox1);
            // A very weak password fills only the first box; the others stay Unknown.
            Assert.Equal(PasswordStrengthMeter.Unknown, meter.PasswordStrengthBox2);
            Assert.Equal(PasswordStrengthMeter.Unknown, meter.PasswordStrengthBox5);

            meter.DisplayPasswordStrength("Tq7#vLm2!xR9@pWz4$Kd");

            Assert.Equal(PasswordStrengthMeter.VeryStrong, meter.PasswordStrengthBox1);
            Assert.Equal(PasswordStrengthMeter.VeryStrong, meter.PasswordStrengthBox5);
        }
    }
}
