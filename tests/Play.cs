/*
 * Plays the game through the example host the way a user would, and checks what the game scripts
 * do in each case. Each test resets the engine with Menu or reaches a Game scene with Game, then
 * drives clicks, hovers, waits and keys through Run, which returns the sound lines printed during
 * that command. At aims the mouse at an object's world position, so Host.Under picks that object
 * when its behaviour has a mouse handler. Several tests mark edges with select(true) directly to
 * set up a board before playing the move under test. All state lives in static engine fields,
 * hence the serial run.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The stand-in engine is one per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The jobs of ../shared/jobs.md, played like a user through the example host's scenes and frames.
public class Play {
	// A fresh start of the engine: every object cleared, EndManager's static flag reset, the Menu loaded.
	private static void Menu() {
		// Reflection is needed because the field is private and static; Engine.Reset destroys
		// objects but touches no static field of the game scripts, so a value left by an earlier
		// test would otherwise carry into this Menu.
		typeof(EndManager).GetField("created", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Host.Start();
	}

	// Chooses a menu item (0 against the computer, 1 two players) and waits for the Game scene.
	private static GameManager Game(int behaviour) {
		Menu();
		// Host.Build places VS-COMPUTER (behaviour 0) at x -5 and TWO-PLAYERS (behaviour 1) at x
		// 5, both at y 0.
		Run(behaviour == 0 ? "click -5 0" : "click 5 0");
		// Three seconds is 90 frames; Job1 shows the Game scene arriving between 87 and 93 frames
		// after the click.
		Run("wait 3");
		return GameObject.Find("GameManager").GetComponent<GameManager>();
	}

	// Runs one host command and returns what it wrote: the sounds played.
	private static string Run(string command) {
		// Swapping Console.Out captures the "sound: name" lines that AudioSource.Play writes; the
		// finally restores the console even when a script throws, since Call does not wrap its
		// exceptions.
		TextWriter console = Console.Out;
		StringWriter written = new StringWriter();
		Console.SetOut(written);
		try {
			Host.Do(command);
		} finally {
			Console.SetOut(console);
		}
		return written.ToString();
	}

	private static string At(string verb, Component target) {
		// Invariant formatting matches Host.Number's invariant parse, so a position such as -4.5
		// round-trips in any culture.
		return Run(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", verb, target.transform.position.x, target.transform.position.y));
	}

	private static SelectLineManager Marker(int player, int id) {
		// Single throws unless exactly one marker matches; the tests treat id 2 as the front of a
		// player's queue and id 1 as the marker behind it.
		return Object.FindObjectsOfType<SelectLineManager>().Single(m => m.player == player && m.id == id);
	}

	private static LineManager[] Lines(GameManager game) {
		return game.lines.Cast<Transform>().Select(t => t.GetComponent<LineManager>()).ToArray();
	}

	private static CharManager[] Cells(GameManager game) {
		return game.chars.Cast<Transform>().Select(t => t.GetComponent<CharManager>()).ToArray();
	}

	private static LineManager Free(GameManager game, int type) {
		// First throws when no free edge of that type is left, which is why the full-game loop in
		// Job9 uses FirstOrDefault instead.
		return Lines(game).First(l => !l.selected() && l.type == type);
	}

	private static string Sprite(Component target) {
		// The sprite name is what the host draws, so "." is an unhighlighted edge and "1" or "2" a
		// player's colour.
		return target.GetComponent<SpriteRenderer>().sprite.name;
	}

	// Player 1 picks the front direction and places its first free edge.
	private static void FirstMove(GameManager game) {
		SelectLineManager front = Marker(0, GameManager.LINES);
		LineManager edge = Free(game, front.type);
		// The direction must be picked before the edge; clicking the edge first does nothing, as
		// Job5 checks.
		At("click", front);
		At("click", edge);
		// One second is 30 frames, enough for the queue to shift, as Job5 checks after the same
		// wait.
		Run("wait 1");
	}

	// Player 1 moves and leaves no free edge of player 2's front direction, so player 2 has to skip.
	private static void LastEdgeOfPlayer2Direction(GameManager game) {
		int type = Marker(1, 2).type;
		LineManager edge = Free(game, Marker(0, 2).type);
		// Every edge of player 2's type except the kept one is taken; if both fronts share a type,
		// the kept edge is the last of it and player 1 places it below, so either way none
		// remains.
		foreach (LineManager line in Lines(game).Where(l => l.type == type && l != edge)) {
			line.select(true);
		}
		At("click", Marker(0, 2));
		At("click", edge);
	}

	[Fact]
	public void Job1_MenuChoiceLocksTheMenuAndLoadsTheGameThreeSecondsLater() {
		Menu();
		Assert.Contains("sound: hover", Run("hover 5 0"));
		Assert.Contains("*****", Host.Screen());
		// No handler sits near (0, -4), so the menu item gets OnMouseExit and its particles hide.
		Run("hover 0 -4");
		Assert.DoesNotContain("*****", Host.Screen());
		Assert.Contains("sound: click", Run("click 5 0"));
		// Once an item is chosen, neither item answers hover or click.
		Assert.Equal("", Run("hover -5 0") + Run("click -5 0"));
		Run("wait 2.9");
		Assert.Null(GameObject.Find("GameManager"));
		Run("wait 0.2");
		Assert.NotNull(GameObject.Find("GameManager"));
		Assert.Equal(1, Assert.Single(Object.FindObjectsOfType<EndManager>()).typeGame);
	}

	[Fact]
	public void Job2_BoardHasSixtyFreeEdgesTwentyFiveBoundCellsAndTwoQueues() {
		GameManager game = Game(1);
		LineManager[] lines = Lines(game);
		Assert.Equal(30, lines.Count(l => l.type == 0 && !l.selected()));
		Assert.Equal(30, lines.Count(l => l.type == 1 && !l.selected()));
		CharManager[] cells = Cells(game);
		Assert.Equal(25, cells.Count(c => !c.isDone));
		foreach (CharManager cell in cells) {
			// Each cell's edges are its own two at (posx, posy), then the type 0 edge one row on
			// and the type 1 edge one column on.
			Assert.Equal(new[] { (cell.posx, cell.posy, 0), (cell.posx, cell.posy, 1), (cell.posx, cell.posy + 1, 0), (cell.posx + 1, cell.posy, 1) },
				cell.lines.Cast<LineManager>().Select(l => (l.posx, l.posy, l.type)));
		}
		for (int player = 0; player < 2; player++) {
			Assert.True(Marker(player, 2).transform.localScale.x > Marker(player, 1).transform.localScale.x);
		}
		string screen = Host.Screen();
		// Sixty dots on screen means every free edge lands in its own grid cell, none drawn over
		// another.
		Assert.Equal(60, screen.Count(c => c == '.'));
		Assert.Contains("P1", screen);
		Assert.DoesNotContain("P2", screen);
	}

	[Fact]
	public void Job3_OnlyTheFrontMarkerOfThePlayerWhoseTurnItIsPicksADirection() {
		GameManager game = Game(1);
		At("click", Marker(0, 1));
		At("click", Marker(1, 2));
		// Clicks on a back marker or on the other player's front leave the direction at its
		// default and that marker's sprite unchanged.
		Assert.Equal(GameManager.DEFTYPE, game.actualType);
		Assert.Equal("bbb", Sprite(Marker(1, 2)));
		SelectLineManager front = Marker(0, 2);
		At("click", front);
		Assert.Equal(front.type, game.actualType);
		Assert.Equal("AAA", Sprite(front));
	}

	[Fact]
	public void Job4_HoverHighlightsOnlyAFreeEdgeOfThePickedDirection() {
		GameManager game = Game(1);
		SelectLineManager front = Marker(0, 2);
		LineManager first = Free(game, front.type);
		LineManager second = Lines(game).Last(l => l.type == front.type);
		LineManager other = Free(game, 1 - front.type);
		At("hover", first);
		Assert.Equal(".", Sprite(first));
		At("click", front);
		At("hover", other);
		Assert.Equal(".", Sprite(other));
		At("hover", first);
		// Only a free edge of the picked type highlights, and moving to another such edge clears
		// the first.
		Assert.Equal("1", Sprite(first));
		At("hover", second);
		Assert.Equal(".", Sprite(first));
		Assert.Equal("1", Sprite(second));
	}

	[Fact]
	public void Job5_PlacingAnEdgeDrawsItMovesTheQueueAndPassesTheTurn() {
		GameManager game = Game(1);
		SelectLineManager front = Marker(0, 2);
		SelectLineManager back = Marker(0, 1);
		LineManager edge = Free(game, front.type);
		LineManager other = Free(game, 1 - front.type);
		LineManager taken = Lines(game).Last(l => l.type == front.type);
		taken.select(true);
		Assert.Equal("", At("click", edge));
		At("click", front);
		Assert.Equal("", At("click", other) + At("click", taken));
		Assert.False(edge.selected() || other.selected());
		Assert.Contains("sound: move-p1", At("click", edge));
		Assert.True(edge.selected());
		// The front marker is destroyed, so the implicit bool conversion gives false.
		Assert.False(front);
		Assert.Equal(1, game.turn);
		Run("wait 1");
		Assert.Equal(".", Sprite(other));
		Assert.Equal("1", Sprite(edge));
		// The back marker becomes the front: id 2, moved up to y 4 and scaled to 2.
		Assert.Same(back, Marker(0, 2));
		Assert.Equal(4f, back.transform.position.y, 3);
		Assert.Equal(2f, back.transform.localScale.x, 3);
		// A new marker refills the queue to two.
		Assert.Equal(2, Object.FindObjectsOfType<SelectLineManager>().Count(m => m.player == 0));
		string screen = Host.Screen();
		Assert.Contains("P2", screen);
		Assert.DoesNotContain("P1", screen);
	}

	[Fact]
	public void Job6_TakingTheFourthEdgeClaimsTheCellAndTheMoverPlaysAgain() {
		GameManager game = Game(1);
		SelectLineManager front = Marker(0, 2);
		CharManager cell = Cells(game)[0];
		LineManager[] edges = cell.lines.Cast<LineManager>().ToArray();
		LineManager last = edges.First(l => l.type == front.type);
		foreach (LineManager edge in edges.Where(l => l != last)) {
			edge.select(true);
		}
		At("click", front);
		Assert.Contains("sound: die", At("click", last));
		Assert.True(cell.isDone);
		Assert.Equal(0, cell.owner);
		Assert.Equal(0, game.turn);
		// One claimed cell gives 10 * 0.005; two cells in the later test give 20 * 0.005.
		Assert.Equal(10 * 0.005f, game.particleLRed.particleSystem.startSize, 4);
		Assert.Equal(10 * 0.005f, game.particleRRed.particleSystem.startSpeed, 4);
		Assert.Equal("*", Sprite(cell));
		// 0.03 / FRAME rounds to one frame; 0.2 is six more.
		Run("wait 0.03");
		Assert.Equal("+", Sprite(cell));
		Run("wait 0.2");
		Assert.Contains(Sprite(cell), new[] { "a", "A" });
	}

	[Fact]
	public void Job7_WithNoFreeEdgeOfTheFrontDirectionTheQueueMovesOnAfterASecond() {
		GameManager game = Game(1);
		SelectLineManager front = Marker(1, 2);
		LastEdgeOfPlayer2Direction(game);
		Assert.False(game.canSelect);
		At("click", front);
		Assert.Equal(GameManager.DEFTYPE, game.actualType);
		// With no placement possible, the queue moves on its own after one second and plays player
		// 2's move sound.
		Assert.Contains("sound: move-p2", Run("wait 1"));
		Assert.False(front);
		Assert.Equal(0, game.turn);
	}

	[Fact]
	public void Job8_TheComputerPicksItsFrontAndTakesTheFirstFreeEdgeASecondLater() {
		GameManager game = Game(0);
		SelectLineManager front = Marker(1, 2);
		// The computer is expected to take the edge at (0, 0) of its front type.
		LineManager expected = game.getLine(0, 0, front.type);
		SelectLineManager mine = Marker(0, 2);
		At("click", mine);
		At("click", Lines(game).Last(l => l.type == mine.type));
		Assert.Equal("BBB", Sprite(front));
		Assert.Equal(front.type, game.actualType);
		// Clicks and hovers during the computer's turn neither place its edge nor pick player 1's
		// direction.
		At("click", expected);
		At("hover", expected);
		At("click", Marker(0, 2));
		// After 24 frames the edge is still free; six frames later the computer has placed it.
		Run("wait 0.8");
		Assert.False(expected.selected());
		Assert.Equal(".", Sprite(expected));
		Assert.Contains("sound: move-p2", Run("wait 0.2"));
		Assert.True(expected.selected());
		Assert.Equal("2", Sprite(expected));
		Assert.Equal(0, game.turn);
	}

	[Fact]
	public void Job9_AFullGameEndsShowingTheWinnerOfTheCells() {
		GameManager game = Game(1);
		CharManager[] cells = Cells(game);
		for (int moves = 0; Object.FindObjectsOfType<EndView>().Length == 0; moves++) {
			// Bounds the loop so a game that never ends fails instead of hanging.
			Assert.True(moves < 500);
			SelectLineManager front = Marker(game.turn, 2);
			// When the front direction has no free edge the turn is only waited out, letting the
			// skip happen.
			LineManager edge = Lines(game).FirstOrDefault(l => !l.selected() && l.type == front.type);
			if (edge != null) {
				At("click", front);
				At("click", edge);
			}
			Run("wait 1");
		}
		Assert.All(cells, c => Assert.True(c.isDone));
		// 25 cells make cells.Length / 2 equal 12, so owning 13 or more wins and a tie cannot
		// occur.
		bool first = cells.Count(c => c.owner == 0) > cells.Length / 2;
		string screen = Host.Screen();
		Assert.Equal(first, screen.Contains("PLAYER-1-WINS"));
		Assert.Equal(!first, screen.Contains("PLAYER-2-WINS"));
		Assert.DoesNotContain("TIE", screen);
	}

	[Fact]
	public void Job10_TheEndButtonGoesBackToAMenuWhereANewChoiceWorks() {
		GameManager game = Game(1);
		FirstMove(game);
		SelectLineManager front = Marker(1, 2);
		LineManager last = Free(game, front.type);
		foreach (LineManager line in Lines(game).Where(l => l != last)) {
			line.select(true);
		}
		At("click", front);
		At("click", last);
		string screen = Host.Screen();
		Assert.Contains("PLAYER-2-WINS", screen);
		Assert.DoesNotContain("PLAYER-1-WINS", screen);
		// The End scene's MENU button sits at (0, -2).
		Run("click 0 -2");
		EndManager end = Assert.Single(Object.FindObjectsOfType<EndManager>());
		// The EndManager from the first Menu survives the scene changes: only one exists.
		Assert.Equal((0, 1, true), (end.winPLayer, end.typeGame, end.canClick));
		Assert.Contains("sound: click", Run("click -5 0"));
		Run("wait 3");
		Assert.NotNull(GameObject.Find("GameManager").GetComponent<GameManager>().enemy);
	}

	[Fact]
	public void Job11_EscapeQuitsInAnyScene() {
		Game(1);
		// The key is held for one frame only; Host.Do clears Engine.key afterwards.
		Run("key Escape");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void Job12_TheMoonRisesOnTheLeftSinksOnTheRightAndWraps() {
		Menu();
		MoonMove moon = Assert.Single(Object.FindObjectsOfType<MoonMove>());
		Vector3 start = moon.moon.localPosition;
		Run("wait 1");
		// Thirty frames move the moon 0.005 right and 0.001 up each.
		Assert.Equal(start.x + 30 * 0.005f, moon.moon.localPosition.x, 3);
		Assert.Equal(start.y + 30 * 0.001f, moon.moon.localPosition.y, 3);
		moon.moon.localPosition = new Vector3(5.999f, 4.5f, 0f);
		float shine = moon.shine.localPosition.x;
		// From x 5.999 one frame passes 6 and wraps left by 12, while y now falls by 0.001; the
		// shine wraps with it.
		Run("wait 0.03");
		Assert.Equal(5.999f + 0.005f - 12f, moon.moon.localPosition.x, 3);
		Assert.Equal(4.5f - 0.001f, moon.moon.localPosition.y, 3);
		Assert.Equal(shine + 0.005f - 12f, moon.shine.localPosition.x, 3);
	}

	[Fact]
	public void OneEdgeClosingTwoCellsScoresTwiceAndRecoloursBoth() {
		GameManager game = Game(1);
		int type = Marker(1, 2).type;
		// The cells holding this edge have every other edge taken, so player 2's single placement
		// closes both.
		LineManager shared = game.getLine(2, 2, type);
		CharManager[] closing = Cells(game).Where(c => c.lines.Contains(shared)).ToArray();
		LineManager[] edges = closing.SelectMany(c => c.lines.Cast<LineManager>()).Distinct().ToArray();
		foreach (LineManager edge in edges.Where(l => l != shared)) {
			edge.select(true);
		}
		FirstMove(game);
		At("click", Marker(1, 2));
		string sounds = At("click", shared);
		// Two die sounds, one per closed cell; player 2 keeps the turn.
		Assert.Equal(2, sounds.Split("sound: die").Length - 1);
		Assert.All(closing, c => Assert.Equal(1, c.owner));
		Assert.All(edges, l => Assert.Equal("2", Sprite(l)));
		Assert.Equal(20 * 0.005f, game.particleLMor.particleSystem.startSize, 4);
		Assert.Equal(1, game.turn);
	}

	[Fact]
	public void APlacedEdgeIsNotClearedByHoveringAnother() {
		GameManager game = Game(1);
		SelectLineManager front = Marker(0, 2);
		LineManager placed = Free(game, front.type);
		At("click", front);
		At("hover", placed);
		At("click", placed);
		Run("wait 1");
		SelectLineManager second = Marker(1, 2);
		LineManager next = Free(game, second.type);
		At("click", second);
		// Hovering a placed edge while another direction is picked leaves its sprite at "1".
		At("hover", placed);
		At("hover", next);
		Assert.Equal("2", Sprite(next));
		Assert.Equal("1", Sprite(placed));
		Assert.True(placed.selected());
	}

	[Fact]
	public void TheComputerPrefersAnEdgeThatClosesACell() {
		GameManager game = Game(0);
		int type = Marker(1, 2).type;
		CharManager cell = Cells(game).Last();
		LineManager last = cell.lines.Cast<LineManager>().First(l => l.type == type);
		foreach (LineManager edge in cell.lines.Cast<LineManager>().Where(l => l != last)) {
			edge.select(true);
		}
		FirstMove(game);
		Assert.True(last.selected());
		Assert.Equal(1, cell.owner);
		// The computer scored, so it keeps the turn.
		Assert.Equal(1, game.turn);
		Assert.Equal(10 * 0.005f, game.particleLMor.particleSystem.startSize, 4);
	}

	[Fact]
	public void MarkersStayLockedWhenASkipFollowsASkip() {
		GameManager game;
		do {
			game = Game(1);
		} while (Marker(0, 1).type != Marker(1, 2).type);
		LastEdgeOfPlayer2Direction(game);
		Run("wait 1");
		Assert.Equal(0, game.turn);
		At("click", Marker(0, 2));
		Assert.Equal(GameManager.DEFTYPE, game.actualType);
		Assert.Equal("aaa", Sprite(Marker(0, 2)));
	}
}
