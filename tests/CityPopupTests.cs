/*
 * Drives the city popup the way a player would in a generated world. World makes a truce between
 * every pair of nations and adds a city to the first nation. Open presses that city's map label
 * and returns the one popup. Press clicks a button and runs a frame. Each test then checks the
 * city, its nations and the shared lists.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class CityPopupTests
{
    // The game scene with nations; a second city for the first one, as god mode spawns it.
    static (Nation[] nations, City city) World(int nations)
    {
        Nation[] world = Worlds.Generate(nations);
        foreach (Nation a in world)
            foreach (Nation b in world.Where(b => b.id > a.id))
                a.truces.Add(new Truce(a.id, b.id, 50));       // no war moves the land while the popup is open
        // The farthest tile from the capital by squared distance, which keeps the new city off the
        // capital whenever the nation has more than one tile.
        LandTile tile = world[0].tiles.OrderByDescending(t => (t.position - world[0].capital.position).sqrMagnitude).First();
        City city = GameLogic.instance.CreateCityAtTile(tile, Vector2.one);
        Play.Frames(1);
        return (world, city);
    }

    // A press on the city's label on the map opens its popup.
    static CityPopup Open(City city)
    {
        MapManager.instance.cityLabels[city].OnPointerDown(new PointerEventData());
        Play.Frames(1);
        // Single fails the test if the press opened no popup or several.
        return Object.FindObjectsOfType<CityPopup>().Single();
    }

    static void Press(Button button)
    {
        button.onClick.Invoke();
        Play.Frames(1);
    }

    [Fact]
    public void E3_ThePopupRenamesTheCityMovesItsRevoltAndMakesItCapitalAndCore()
    {
        var (nations, city) = World(2);
        CityPopup popup = Open(city);
        Assert.Equal(city.name, popup.cityName.text);

        Press(popup.renameButton);
        ModalInputPanel.instance._inputField.text = "Port Royal";
        Press(ModalInputPanel.instance._confirmButton);
        Assert.Equal(("Port Royal", "Port Royal"), (city.name, popup.cityName.text));

        // The expected 1 follows from a start at 0 that is held at 0: +1 gives 1, +10 gives 11,
        // −10 gives 1, then −10 and −1 stay at 0, and the last +1 gives 1.
        Press(popup.revoltProgressPlus);
        Input.HoldKey(KeyCode.LeftShift, true);                // Shift moves it by ten
        Press(popup.revoltProgressPlus);
        Press(popup.revoltProgressMinus);
        Press(popup.revoltProgressMinus);
        Input.HoldKey(KeyCode.LeftShift, false);
        Press(popup.revoltProgressMinus);
        Press(popup.revoltProgressPlus);
        Assert.Equal(1f, city.revoltProgress);
        Assert.Equal("1%", popup.revoltProgress.text);

        Press(popup.makeCapitalButton);
        Assert.Same(city.tile, nations[0].capital);

        // Starting from Economic shows that the core button itself turns the city Political and
        // unlocks the level_up_actions achievement.
        city.type = City.CityType.Economic;
        Press(popup.coreButton);
        Assert.Equal(City.CityType.Political, city.type);
        Assert.True(Events.instance.achievementData.HasAchievement("level_up_actions"));

        city.revoltProgress = 40;
        Press(popup.revertButton);
        Assert.Equal(0f, city.revoltProgress);
    }

    [Fact]
    public void E3_TheRightfulOwnerIsChosenAndARevoltOrAPuppetRisesForTheCity()
    {
        var (nations, city) = World(3);
        nations[0].puppets.Add(nations[2]); nations[2].liege = nations[0];
        CityPopup popup = Open(city);
        Assert.True(popup.noOneLabel.activeSelf);

        Press(popup.selectRightfulOwner);
        ModalNationSelect.instance.ClickNation(nations[2]);
        Play.Frames(1);
        Assert.Same(nations[2], city.rightfulOwner);
        Assert.True(popup.nationLink.gameObject.activeSelf && popup.puppetButton.interactable);

        // Raising the puppet replaces the rightful owner with a new nation named after the city,
        // listed among all nations and alone in its alliance.
        Press(popup.puppetButton);
        Nation movement = city.rightfulOwner;
        Assert.Equal(city.name + " Independence Movement", movement.name);
        Assert.Contains(movement, Events.allNations);
        Assert.Equal(new[] { movement }, movement.alliance.nations);
        Play.Frames(1);
        Assert.Empty(Object.FindObjectsOfType<CityPopup>());    // it closes once the nation has risen

        // Reopened, the popup's revolt button makes the rightful owner a rebel nation named after
        // the city and adds its id to the first nation's revolts.
        popup = Open(city);
        Press(popup.revoltButton);
        Assert.Equal((true, city.name + " Rebels"), (city.rightfulOwner.rebels, city.rightfulOwner.name));
        Assert.Contains(city.rightfulOwner.id, nations[0].revoltIds);
    }

    [Fact]
    public void E3_DeletingTheCityRemovesItAndItsLabelAndClosesThePopup()
    {
        var (nations, city) = World(2);
        CityPopup popup = Open(city);
        Press(popup.deleteButton);
        Play.Frames(1);
        Assert.DoesNotContain(city, Events.allCities);
        Assert.DoesNotContain(city, nations[0].cities);
        Assert.Null(city.tile.city);
        Assert.False(MapManager.instance.cityLabels[city].gameObject.activeSelf);
        Assert.Empty(Object.FindObjectsOfType<CityPopup>());
    }
}
