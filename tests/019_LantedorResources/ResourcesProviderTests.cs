using System;
using Lantedor.Resources;
using Xunit;

namespace Lantedor.Tests.Resources
{
    public class ResourcesProviderTests
    {
        [Fact]
        public void MissingKeyComesBackAsTheKey()
        {
            Assert.Equal("STR_NOT_A_KEY", ResourcesProvider.GetString("STR_NOT_A_KEY"));
            Assert.Null(ResourcesProvider.GetString("STR_NOT_A_KEY", useDefaultValue: false));
            Assert.Throws<ArgumentException>(() => ResourcesProvider.GetString(" "));
        }

        [Fact]
        public void AKeyOfTheTableComesBackAsItsTextInEitherCase()
        {
            Assert.Equal("Sign in", ResourcesProvider.GetString("STR_SIGN_IN", useDefaultValue: false));
            Assert.Equal("Settings", ResourcesProvider.GetString("Str_Settings", useDefaultValue: false));
        }

        [Fact]
        public void ChangingTheCultureRaisesModifiedOnce()
        {
            int raised = 0;
            EventHandler handler = (s, e) => raised++;
            var before = ResourcesProvider.CurrentCulture;
            ResourcesProvider.Modified += handler;
            try
            {
                var other = Equals(before, ResourcesProvider.FrenchCulture) ? ResourcesProvider.EnglishCulture : ResourcesProvider.FrenchCulture;
                ResourcesProvider.CurrentCulture = other;
                ResourcesProvider.CurrentCulture = other;

                Assert.Equal(1, raised);
            }
            finally
            {
                ResourcesProvider.Modified -= handler;
                ResourcesProvider.CurrentCulture = before;
            }
        }
    }
}
