/*
 * Tests for a console betting race game drive its static entry point by reflection, feed it
 * answers one line at a time and capture everything it prints. Each test resets the shared static
 * balance and counters, runs a script through Play, then checks the final static fields and the
 * captured text. A script is read in order: a menu choice, then a car or a shop product, then a
 * stake or other answers, and an empty line to get past a prompt. One test swaps the static random
 * source to force a tie, and another calls move directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace carrera.Tests
{
    /// <summary>
    /// Plays the game through Program.Main with a scripted console. The game never returns from
    /// Main, so the script reader throws once its lines run out, which unwinds the chain of screens.
    /// All tests share the static game state and the console, so they stay in this one class.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// Hands out the script lines in order. The exception on an empty queue is the only way a
        /// run ends, so a script that is too short stops the game early instead of blocking.
        /// </summary>
        class ScriptReader : TextReader
        {
            readonly Queue<string> lines;
            public ScriptReader(string[] script) { lines = new Queue<string>(script); }
            public override string ReadLine()
            {
                if (lines.Count == 0) throw new EndOfStreamException("script ended");
                return lines.Dequeue();
            }
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so this resets the statics before every test:
        /// 1000 points, default cars, no rounds recorded.
        /// </summary>
        public GameTests()
        {
            Program.points = 1000;
            Program.cars = "default";
            Program.coche = 1;
            Program.apuesta = 0;
            Program.total = 0;
            Program.green = 0;
            Program.red = 0;
        }

        /// <summary>
        /// Invoke wraps the reader's EndOfStreamException in a TargetInvocationException. Checking
        /// both confirms the game stopped because the script ran out and not because of some other
        /// error. The console stays redirected afterwards.
        /// </summary>
        static string Play(params string[] script)
        {
            var output = new StringWriter();
            Console.SetIn(new ScriptReader(script));
            Console.SetOut(output);
            var main = typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            var error = Assert.Throws<TargetInvocationException>(() => main.Invoke(null, null));
            Assert.IsType<EndOfStreamException>(error.InnerException);
            return output.ToString();
        }

        /// <summary>
        /// Splitting on a substring gives one more piece than there are matches, so "a-b-c" split
        /// on "-" gives 3 pieces and a count of 2.
        /// </summary>
        static int Count(string text, string part) => text.Split(part).Length - 1;

        const string Menu = "Por que coche apuestas (1) o (2), (3) para la tienda.";

        [Fact]
        public void ARoundSettlesTheStakeByTheWinner()
        {
            // Backs car 2 with a stake of 300, then presses enter. The menu should appear twice:
            // once before the round and once after it, just before the script runs out.
            string output = Play("2", "300", "");

            Assert.Equal(1, Program.total);
            Assert.True(Program.green + Program.red <= 1);
            // Worked values: a red win gives 1000 + 300 = 1300, a green win gives 700, and a tie
            // leaves 1000.
            Assert.Equal(1000 + 300 * (Program.red - Program.green), Program.points);
            Assert.Contains(Program.red == 1 ? "Has ganado. (+300 puntos)"
                : Program.green == 1 ? "Has perdido. (-300 puntos)" : "Empate.", output);
            Assert.Equal(2, Count(output, Menu));
        }

        /// <summary>Every step is the longest one, so two default cars always finish together.</summary>
        class LongestStep : Random
        {
            /// <summary>
            /// Returns the top of the range on every call, so every step is the longest possible.
            /// </summary>
            public override int Next(int minValue, int maxValue) => maxValue - 1;
        }

        [Fact]
        public void BothCarsFinishingTogetherIsATie()
        {
            // Keeps the original generator and puts it back in finally, so later tests get it back
            // even if an assertion fails here.
            var rnd = typeof(Program).GetField("rnd", BindingFlags.NonPublic | BindingFlags.Static);
            var random = rnd.GetValue(null);
            rnd.SetValue(null, new LongestStep());
            try
            {
                string output = Play("2", "300", "");

                Assert.Contains("Empate.", output);
                Assert.Equal(1000, Program.points);
                Assert.Equal((1, 0, 0), (Program.total, Program.green, Program.red));
            }
            finally
            {
                rnd.SetValue(null, random);
            }
        }

        /// <summary>
        /// Cases: 9 is not a menu option, "abc" is not a number, 0 is too small, and 1001 is more
        /// than the 1000-point balance. An enter line is appended after each.
        /// </summary>
        [Theory]
        [InlineData("9")]
        [InlineData("1", "abc")]
        [InlineData("1", "0")]
        [InlineData("1", "1001")]
        public void WrongInputIsRefusedAndTheBalanceStays(params string[] input)
        {
            string output = Play(input.Append("").ToArray());

            Assert.Contains("Opcion no valida", output);
            Assert.Equal(1000, Program.points);
            Assert.Equal(0, Program.total);
        }

        [Fact]
        public void ShopStatisticsCostOneHundred()
        {
            // 7 of 12 is 58.3% and 5 of 12 is 41.7%. The expected 58 and 41 show that percentages
            // are truncated, not rounded.
            Program.total = 12;
            Program.green = 7;
            Program.red = 5;

            string output = Play("3", "1", "");

            Assert.Equal(900, Program.points);
            Assert.Contains("Ha habido un total de 12 rondas.", output);
            Assert.Contains("El coche verde ha ganado 7 veces, que es un 58% del total", output);
            Assert.Contains("El coche rojo ha ganado 5 veces, que es un 41% del total", output);
        }

        [Fact]
        public void ShopStatisticsWithNoRoundsShowOnlyTheCount()
        {
            string output = Play("3", "1", "");

            Assert.Equal(900, Program.points);
            Assert.Contains("Ha habido un total de 0 rondas.", output);
            Assert.DoesNotContain("El coche verde", output);
            Assert.Contains("Pulsa enter para volver al menu.", output);
        }

        [Theory]
        [InlineData("1", 99)]
        [InlineData("2", 4999)]
        public void ShopRefusesWithoutEnoughPoints(string product, int points)
        {
            // Each balance is one point short: statistics cost 100, and the car costs 5000, since
            // 5100 leaves 100 after buying it.
            Program.points = points;

            string output = Play("3", product, "");

            Assert.Contains("No tienes suficiente dinero", output);
            Assert.Equal(points, Program.points);
            Assert.Equal("default", Program.cars);
        }

        [Fact]
        public void ShopCarIsDrawnForTheBackedCar()
        {
            Program.points = 5100;

            // Buys the car, then backs car 2 with a stake of 10. The backed car is drawn with the
            // new "<>" style, while car 1 keeps the "||" drawing.
            string output = Play("3", "2", "2", "10", "");

            Assert.Equal("new", Program.cars);
            Assert.Equal(100 + 10 * (Program.red - Program.green), Program.points);
            Assert.Contains(@"<>  2  |", output);
            Assert.DoesNotContain(@"||  2  |", output);
            Assert.Contains(@"||  1  |", output);
            Assert.DoesNotContain(@"<>  1  |", output);
        }

        [Fact]
        public void ExitLeavesTheShopForTheMenu()
        {
            string output = Play("3", "exit");

            Assert.DoesNotContain("Opcion no valida", output);
            Assert.Equal(2, Count(output, Menu));
            Assert.Equal(1000, Program.points);
        }

        [Theory]
        [InlineData(0, "Estas arruinado")]
        [InlineData(10000, "eres rico")]
        public void TheGameEndsRuinedOrRich(int points, string message)
        {
            Program.points = points;

            // With an empty script, a balance of 0 or 10000 ends the game before the menu is
            // shown; the next read then throws.
            string output = Play();

            Assert.Contains(message, output);
            Assert.DoesNotContain(Menu, output);
        }

        [Theory]
        [InlineData(4)]
        [InlineData(5)]
        public void MoveShiftsEveryLineByOneRandomStep(int longestStep)
        {
            string car = longestStep == 4 ? Program.caroned : Program.caronen;
            string[] lines = car.Split('\n');
            var steps = new HashSet<int>();
            // 300 draws are meant to hit every step length at least once.
            for (int i = 0; i < 300; i++)
            {
                string[] moved = Program.move(car).Split('\n');
                Assert.Equal(lines.Length, moved.Length);
                // The step is measured from the first line, and every line must be shifted by that
                // same number of spaces.
                int step = moved[0].Length - lines[0].Length;
                for (int l = 0; l < lines.Length; l++)
                    Assert.Equal(new string(' ', step) + lines[l], moved[l]);
                steps.Add(step);
            }
            // The steps seen must be exactly 1 through longestStep, for example {1, 2, 3, 4}, so a
            // step of zero never happens.
            Assert.Equal(Enumerable.Range(1, longestStep), steps.OrderBy(s => s));
        }
    }
}
