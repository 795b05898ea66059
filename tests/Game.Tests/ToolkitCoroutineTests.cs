/*
 * Drives Core.CoroutineRunner through PlayerLoop frames and checks the order in which its routines
 * run. Routines yield CoroutineYield values that wait for an update, a fixed update, some seconds,
 * a nested routine or a set of runners, or a GoTo that replaces the running routine. Start runs a
 * routine up to its first yield straight away, and each PlayerLoop frame moves it on from there.
 * Scene loads end every runner except those started with the extra flags used for kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    // 002_App's own coroutines: Core.CoroutineRunner with its CoroutineYield waits.
    public class ToolkitCoroutineTests
    {
        private static IEnumerator<CoroutineYield> Steps(List<string> log)
        {
            log.Add("start");
            yield return CoroutineYield.WaitForUpdate;
            log.Add("update");
            yield return CoroutineYield.ForCoroutine(Child(log));
            log.Add("back");
            yield return CoroutineYield.ForSeconds(0.5f);
            log.Add("done");
        }

        private static IEnumerator<CoroutineYield> Child(List<string> log)
        {
            log.Add("child");
            yield return CoroutineYield.WaitForFixedUpdate;
            log.Add("child end");
        }

        private static IEnumerator<CoroutineYield> Jump(List<string> log)
        {
            // GoTo swaps in Child, and the test shows that Outer, which waits on Jump, never
            // resumes either, so the whole call chain is dropped.
            yield return CoroutineYield.GoTo(Child(log));
            log.Add("never");
        }

        private static IEnumerator<CoroutineYield> Outer(List<string> log)
        {
            yield return CoroutineYield.ForCoroutine(Jump(log));
            log.Add("never");
        }

        /// <summary>
        /// With no runners, ForAll is already satisfied and the routine finishes on the first
        /// frame.
        /// </summary>
        private static IEnumerator<CoroutineYield> WaitAll(params CoroutineRunner[] runners)
        {
            yield return CoroutineYield.ForAll(runners);
        }

        private static IEnumerator<CoroutineYield> Forever(List<string> log, string name)
        {
            while (true)
            {
                log.Add(name);
                yield return CoroutineYield.WaitForUpdate;
            }
        }

        [Fact]
        public void RunnerStepsARoutineThroughUpdatesSubCoroutinesAndFixedStepSeconds()
        {
            PlayerLoop.Reset();
            List<string> log = new List<string>();
            CoroutineRunner runner = new CoroutineRunner().Start(Steps(log));
            Assert.Equal(new[] { "start" }, log);

            // One frame passes the update wait and also starts Child, which then stops at its
            // fixed-update wait.
            PlayerLoop.RunFrame();
            Assert.Equal(new[] { "start", "update", "child" }, log);
            PlayerLoop.RunFrame();
            Assert.Equal("back", log.Last());
            // The half second ends after more than 25 but no more than 31 further frames, which
            // ties these counts to PlayerLoop's frame time.
            PlayerLoop.Run(25);
            Assert.False(runner.IsDone);
            PlayerLoop.Run(6);

            Assert.True(runner.IsDone);
            Assert.Equal(new[] { "start", "update", "child", "child end", "back", "done" }, log);
        }

        [Fact]
        public void ForAllWaitsForEveryRunnerAndGoToDropsTheWholeCallChain()
        {
            PlayerLoop.Reset();
            CoroutineRunner slow = new CoroutineRunner().Start(CoroutineRunner.CreateDelay(0.2f));
            CoroutineRunner fast = new CoroutineRunner().Start(CoroutineRunner.CreateDelay(0.05f));
            CoroutineRunner all = new CoroutineRunner().Start(WaitAll(slow, fast));
            CoroutineRunner none = new CoroutineRunner().Start(WaitAll());
            List<string> log = new List<string>();
            CoroutineRunner jumper = new CoroutineRunner().Start(Outer(log));

            // After six frames the 0.05 s delay is done but the 0.2 s one is not, so all still
            // waits.
            PlayerLoop.Run(6);
            Assert.True(fast.IsDone);
            Assert.False(all.IsDone);
            Assert.True(none.IsDone);
            PlayerLoop.Run(12);

            Assert.True(all.IsDone);
            Assert.True(jumper.IsDone);
            Assert.Equal(new[] { "child", "child end" }, log);
        }

        [Fact]
        public void RunnerTakesOneRoutineAndOnlyPersistentOnesOutliveASceneLoad()
        {
            PlayerLoop.Reset();
            PlayerLoop.AddScene("first");
            PlayerLoop.AddScene("second");
            PlayerLoop.LoadFirstScene();
            List<string> log = new List<string>();
            CoroutineRunner scene = new CoroutineRunner().Start(Forever(log, "scene"));
            CoroutineRunner kept = new CoroutineRunner().Start(Forever(log, "kept"), true, true);

            // Starting a runner that already holds a routine throws, while passing false as the
            // second argument makes the same call return the runner itself.
            Assert.Throws<Exception>(() => scene.Start(Forever(log, "again")));
            Assert.Same(scene, scene.Start(Forever(log, "again"), false));
            Application.LoadLevelAsync("second");
            PlayerLoop.RunFrame();
            // The log is cleared after the frame that loads the scene, so only the two frames that
            // follow are counted.
            log.Clear();
            PlayerLoop.Run(2);

            Assert.Equal(new[] { "kept", "kept" }, log);
        }
    }
}
