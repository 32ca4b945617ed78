using System;
using System.IO;
using System.Linq;
using MARRS.Host;
using MARRS.Logic;
using Xunit;

namespace MARRS.Tests
{
    /// <summary>Presets: save, load, delete and an empty title, in a temporary data folder.</summary>
    public class PresetTests
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "marrs-presets-" + Guid.NewGuid().ToString("N"));

        private static void Save(Phone phone, string title)
        {
            phone.Answer(title);
            phone.Tap(phone.Get<CustomTriggerButton>("_savePresetButton"));
        }

        private static CustomConfigParams[] Stored() => new PresetDatabase(Constants.DatabasePath).GetPresets().ToArray();

        [Fact]
        public void SaveStoresTheArrayAndShowsDelete()
        {
            Phone phone = TestPhone.Start(dataFolder: _folder);
            phone.Choose("_micSpacingPicker", "0.17");
            phone.Choose("_angleBetweenMicPicker", "110");
            Save(phone, "ORTF");

            CustomConfigParams preset = Assert.Single(Stored());
            Assert.Equal("ORTF", preset.Title);
            Assert.Equal(0.17, preset.Spacing);
            Assert.Equal(110, preset.MicAngle);
            Assert.Equal(AudioMath.POLAR_PATTERN_CARDIOID, preset.LeftPattern);
            Assert.Equal("ORTF", phone.Picked("_presetPicker"));
            Assert.True(phone.Get<CustomTriggerButton>("_deletePresetButton").IsVisible);
            Assert.False(phone.Get<CustomTriggerButton>("_savePresetButton").IsVisible);

            phone.Choose("_micSpacingPicker", "0.20");
            Assert.False(phone.Get<CustomTriggerButton>("_deletePresetButton").IsVisible);
            Assert.True(phone.Get<CustomTriggerButton>("_savePresetButton").IsVisible);

            Phone again = TestPhone.Start(dataFolder: _folder);
            Assert.Equal(new[] { "ORTF" }, again.Get<CustomPicker>("_presetPicker").Items);
            again.Choose("_presetPicker", "ORTF");
            Assert.Equal(0.17, again.Array().micSpacing);
        }

        [Fact]
        public void ChoosingAPresetAppliesIt()
        {
            Phone phone = TestPhone.Start(dataFolder: _folder);
            phone.Choose("_micSpacingPicker", "0.30");
            phone.Choose("_micRotationPicker", "-10");
            phone.Choose("_leftPatternPicker", "Super Cardioid");
            Save(phone, "First");
            phone.Choose("_micSpacingPicker", "0.60");
            phone.Choose("_leftPatternPicker", "Omni");
            Save(phone, "Second");

            phone.Choose("_presetPicker", "First");

            Assert.Equal(0.3, phone.Array().micSpacing);
            Assert.Equal(-10, phone.Array().micRotationAngle);
            Assert.Equal(AudioMath.POLAR_PATTERN_SUPER_CARDIOID, phone.Array().rightPolarPattern);
            Assert.Equal("Super Cardioid", phone.Picked("_leftPatternPicker"));
            ArrayTests.AssertPanelShowsBackEnd(phone);
        }

        [Fact]
        public void DeleteRemovesTheChosenPresetAfterConfirming()
        {
            Phone phone = TestPhone.Start(dataFolder: _folder);
            Save(phone, "First");
            phone.Choose("_micSpacingPicker", "0.60");
            Save(phone, "Second");

            phone.Tap(phone.Get<CustomTriggerButton>("_deletePresetButton"));

            Assert.Contains(phone.Dialogs, d => d.StartsWith("Delete preset:"));
            Assert.Equal(new[] { "First" }, Stored().Select(p => p.Title));
            Assert.Equal(new[] { "First" }, phone.Get<CustomPicker>("_presetPicker").Items);
            Assert.Equal(0.6, phone.Array().micSpacing);
        }

        [Fact]
        public void EmptyOrCancelledTitleSavesNothing()
        {
            Phone phone = TestPhone.Start(dataFolder: _folder);
            Save(phone, "");
            Save(phone, "   ");
            phone.Tap(phone.Get<CustomTriggerButton>("_savePresetButton"));

            Assert.Equal(3, phone.Dialogs.Count);
            Assert.Empty(Stored());
            Assert.Equal(0, phone.Get<CustomPicker>("_presetPicker").Count());
        }
    }
}
