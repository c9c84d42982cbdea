/*
 * Drives the assignment editor and the reset command from start to finish against the shared App
 * fixture. Each test checks the game's live assignment list and also a new AssignmentService built
 * on the same game, which reads back what was stored. The first test creates an assignment,
 * reloads it and deletes it, and checks key A after the save and after the delete. The second
 * clears the Dota2 list and expects the reset command to restore six named defaults in order.
 */
using System.Linq;
using Corale.Colore.Core;
using Corale.Colore.Razer.Keyboard;
using NordeDor.Model.Assignment;
using NordeDor.Types;
using Xunit;

namespace NordeDor.Tests
{
    [Collection("App")]
    public class AssignmentTests
    {
        /// <summary>
        /// Shared by every class in the "App" collection, so games, settings and the key frame
        /// carry over from one test to the next.
        /// </summary>
        private readonly AppFixture _app;

        public AssignmentTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void TheEditorSavesEditsAndDeletesAssignmentsThatLoadAtTheNextStart()
        {
            var game = _app.Service.GetGame("CS:GO");
            // Resetting first keeps assignments left by other tests out of the list, so Last()
            // below is the one saved here.
            game.ResetDefaultAssignments();
            // Gives CS:GO a current state before the editor saves, so the new assignment has a
            // state to light key A from.
            AppFixture.Post("csgo_game_event", "{ 'round': { 'phase': 'live' } }");
            var editor = _app.Locator.AssignmentEditViewModel;

            // "new" after the game name opens an empty assignment, while the later load names an
            // existing one by its hash code.
            editor.LoadAssignment("CS:GO;new");
            editor.AssignmentName = "Red A";
            editor.SelectedPlugin = game.PluginService.Plugins.Single(p => p.Name == "Static Color");
            var color = (ChangeAbleColor)editor.CustomProperties.Single(p => p.Key.Key == "Color").Value;
            // The assertions below expect these R and A values to read back as Color.Red.
            color.R = 255;
            color.A = 255;
            ((KeyBindingCollection)editor.CustomProperties.Single(p => p.Key.Key == "Keys").Value).Single(k => k.Key == Key.A).IsSelected = true;
            editor.SaveAssignment();

            Assert.Equal(Color.Red, AppFixture.Key(Key.A));
            // A second AssignmentService on the same game reads the stored assignments, so this
            // checks what was persisted and not only the list in memory.
            var saved = new AssignmentService(game).Assignments.Last();
            Assert.Equal("Red A", saved.Name);
            Assert.Equal("Static Color", saved.Plugin.Name);
            Assert.Equal(Color.Red, saved.CustomProperties.Single(p => p.Key == "Color").Value);
            Assert.Equal(Key.A, ((KeyList)saved.CustomProperties.Single(p => p.Key == "Keys").Value).Single());

            // The editor key is the game name, a semicolon and the hash code of the assignment
            // object held by the game's own service.
            editor.LoadAssignment("CS:GO;" + game.AssignmentService.Assignments.Last().GetHashCode());
            Assert.Equal("Red A", editor.AssignmentName);
            Assert.Equal(255, ((ChangeAbleColor)editor.CustomProperties.Single(p => p.Key.Key == "Color").Value).R);
            editor.DeleteAssignment();

            Assert.DoesNotContain(game.AssignmentService.Assignments, a => a.Name == "Red A");
            // The delete must reach storage too, as a freshly read service no longer has it.
            Assert.DoesNotContain(new AssignmentService(game).Assignments, a => a.Name == "Red A");
            // Removing the assignment must also stop it lighting key A.
            Assert.NotEqual(Color.Red, AppFixture.Key(Key.A));
        }

        [Fact]
        public void ResetRestoresTheDefaultAssignments()
        {
            var games = _app.Locator.GamesMainViewModel;
            games.SetGame("Dota2");
            // Clearing first shows that the reset builds the list again rather than keeping what
            // was there.
            games.Game.AssignmentService.Assignments.Clear();

            games.ResetCommand.Execute(null);

            var names = new[] { "Team", "Health", "Mana", "Status effects", "Ripple", "Menu" };
            // Assert.Equal compares the sequences element by element, so the defaults must come
            // back in this order.
            Assert.Equal(names, games.Game.AssignmentService.Assignments.Select(a => a.Name));
            Assert.All(games.Game.AssignmentService.Assignments, a => Assert.NotNull(a.Plugin));
            Assert.Equal(names, new AssignmentService(games.Game).Assignments.Select(a => a.Name));
        }
    }
}
