/*
 * Checks world systems through the real scene: the weather clock and rain, saving buildables and
 * weather across Restart, creative mode's frozen needs and the overlay callback. Play starts the
 * game and enters it. The tests set WeatherManager fields directly and let engine time pass before
 * reading them back.
 */
using System.Linq;
using PROJECT.Scripts;
using Raft.Enums;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Weather and days, the world's save, creative mode and the Steam overlay, through the game's own scene.</summary>
    public class WorldTests : EngineTest
    {
        static WeatherManager Weather => WeatherManager.Instance;

        void Play()
        {
            StartGame();
            Click("Canvas/MainMenuWindow/Play");
        }

        [Fact]
        public void MidnightBeginsANewDayAndTheSkyFollowsTheHour()
        {
            Play();
            float noonLight = Weather.sun.intensity;
            // 23.99 is just before the wrap, so two seconds must roll the cycle into 0 to 0.1 and
            // count day 1 in the manager, in PlayerPrefs and in the save data alike.
            Weather.cycle = 23.99f;
            Engine.Run(2);

            Assert.Equal(1, Weather.days);
            Assert.Equal(1, PlayerPrefs.GetInt("TotalDays"));
            Assert.InRange(Weather.cycle, 0, 0.1f);
            // The light read at the start of play must be brighter than just after midnight.
            Assert.True(Weather.sun.intensity < noonLight);
            Assert.Equal(1, SaveLoadManager.Instance.SavingData.weatherStats.days);
        }

        [Fact]
        public void RainComesAtItsHourWithCloudsAndWindThenStops()
        {
            Play();
            Weather.days = 3;
            Weather.rain = true;
            Weather.rainStart = 12;
            Weather.rainEnd = 20;
            Weather.cloudiness = 0.65f;
            // Rain is forced on for hours 12 to 20. After 25 seconds the effect object must show,
            // the clouds must be thicker than the 0.65 set, and the wind must be above 0.8.
            Engine.Run(25);
            Assert.True(Weather.rainChar_1.activeSelf);
            // The ramp alone moves the clouds while it rains (the random drift waits), so they thicken at its full pace.
            Assert.True(Weather.cloudiness > 0.8f);
            Assert.True(WeatherManager.WindSpeed > 0.8f);

            // Moving the end back to the start hour must stop the rain within 20 seconds,
            // switching both the flag and the effect object off.
            Weather.rainEnd = 12;
            Engine.Run(20);
            Assert.False(Weather.rain);
            Assert.False(Weather.rainChar_1.activeSelf);
        }

        [Fact]
        public void QuitSavesTheRaftAndTheWeatherAndTheNextStartReadsThem()
        {
            Play();
            SaveLoadManager saveLoad = SaveLoadManager.Instance;
            GameObject floor = Object.Instantiate(saveLoad.prefabs[0]);
            floor.transform.position = new Vector3(2, 1, 0);
            // Prefab instances enter the save only once AddNewBuildable registers them. The column
            // is parented to the new floor, so its floor link and local position must survive the
            // reload.
            saveLoad.AddNewBuildable(ItemId.Floor, floor.transform);
            GameObject column = Object.Instantiate(saveLoad.prefabs[9], floor.transform, false);
            column.transform.localPosition = new Vector3(0.5f, 0, 0.5f);
            saveLoad.AddNewBuildable(ItemId.Column, column.transform);
            Weather.days = 4;
            Weather.cycle = 15;

            Restart();

            Assert.Equal(4, Weather.days);
            Assert.InRange(Weather.cycle, 15, 15.01f);
            Assert.Equal(new Vector3(2, 1, 0), SaveLoadManager.Instance.SavingData.floors[1].position);
            Transform loaded = SaveLoadManager.Instance.SavingData.columns.Single().Transform;
            // floors[0] holds the starting floor, so the new floor sits at index 1, and id 1 is
            // what the reloaded column's parent must carry.
            Assert.Equal(1, loaded.parent.GetComponent<Floor>().id);
            Assert.Equal(new Vector3(0.5f, 0, 0.5f), loaded.localPosition);
        }

        [Fact]
        public void APlanterIsSavedWithItsDirtFlagNotItsDirtObject()
        {
            Play();
            GameObject planter = Object.Instantiate(SaveLoadManager.Instance.prefabs[11], SaveLoadManager.Instance.SavingData.floors[0].Transform, false);
            planter.GetComponentInChildren<PalmBox>().gotDirt = true;
            SaveLoadManager.Instance.AddNewBuildable(ItemId.PalmBox, planter.transform);
            // The planter's gotDirt flag is stored as a bool on its save entry.
            Assert.True(SaveLoadManager.Instance.SavingData.palmBoxs.Single().dirt);
        }

        [Fact]
        public void CreativeStartsWithHammerAndAxeAndNothingRunsDown()
        {
            StartGame();
            GameManager.Instance.UnlockCreativeMode();
            Click("Canvas/MainMenuWindow/Creative");
            Engine.Frame();
            Click("Canvas/MainMenuWindow/Play");
            float cycle = Weather.cycle, food = Player.Instance.Stats.currentFood;
            Engine.Run(10);

            // Creative fills slots 15 and 16 with ids 12 and 13. Ten seconds later the hour and
            // food are unchanged, the Props(Clone) object is inactive and every crafting cell is
            // open.
            Assert.Equal(new[] { 12, 13 }, SaveLoadManager.Instance.playerSlots.Skip(15).Take(2).Select(s => s.propID[0]));
            Assert.Equal(cycle, Weather.cycle);
            Assert.Equal(food, Player.Instance.Stats.currentFood);
            Assert.False(Engine.AllObjects().Single(g => g.name == "Props(Clone)").activeSelf);
            Assert.All(Player.Instance.Stats.craftingItemCells, cell => Assert.True(cell.toggle.interactable));
        }

        [Fact]
        public void WithoutASteamClientTheOverlayIsNotWatched()
        {
            StartGame();
            // GameOverlayActivated stays null when the start finds no client.
            Assert.Null(GameManager.Instance.GameOverlayActivated);
        }
    }
}
