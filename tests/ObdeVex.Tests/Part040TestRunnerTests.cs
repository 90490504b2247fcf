/*
 * Drives the test-sequence runner with steps that record their names in a shared log, built
 * through the sequence builder. Build chains the steps in the order given and returns the first,
 * and each test runs that chain in one of the runner's two ways: recursively, returning a result,
 * or iteratively, filling one passed by reference.
 */
using System.Collections.Generic;
using ObdeVex.Common.TestRunner;
using ObdeVex.Common.TestRunner.Builder;
using Xunit;

namespace ObdeVex.Tests
{
    public class Part040TestRunnerTests
    {
        /// <summary>Container handed from step to step: a log of the steps that ran.</summary>
        public class Log
        {
            public List<string> Steps { get; } = new List<string>();
        }

        /// <summary>A step that logs its name and fails when told to.</summary>
        public class NamedStep : BaseTestStep<Log, string>
        {
            public string Name;
            public bool Fails;

            public override Result<Log, string> Process(Log log)
            {
                log.Steps.Add(Name);
                return Fails ? Result<Log, string>.Failed(log, Name + " failed") : Result<Log, string>.Succeeded(log);
            }
        }

        public class NamedStepBuilder : BaseStepBuilder
        {
            /// <summary>
            /// The builder owns one step instance and hands that same one back from CreateStep, so
            /// Named and Failing configure the very step that enters the sequence.
            /// </summary>
            private readonly NamedStep step = new NamedStep();

            public NamedStepBuilder(TestSequenceBuilder sequenceBuilder) : base(sequenceBuilder) { }

            public override ITestSequenceElement CreateStep() => step;

            public NamedStepBuilder Named(string name) { step.Name = name; return this; }

            public NamedStepBuilder Failing() { step.Fails = true; return this; }
        }

        private static BaseTestStep<Log, string> Build(params (string name, bool fails)[] steps)
        {
            var builder = new TestSequenceBuilder();
            foreach (var (name, fails) in steps)
            {
                var stepBuilder = builder.BuildStep<NamedStepBuilder>().Named(name);
                (fails ? stepBuilder.Failing() : stepBuilder).Add();
            }
            // GetStartStep returns a sequence element; the cast holds because every step here is a
            // NamedStep.
            return (BaseTestStep<Log, string>)builder.GetStartStep();
        }

        [Fact]
        public void RecursiveRunPassesTheContainerAlongInOrderAndReportsRunningAroundIt()
        {
            var runner = new Runner();
            var running = new List<bool>();
            runner.AutoTestRunningChanged += running.Add;
            var log = new Log();

            var result = runner.Run(Build(("a", false), ("b", false), ("c", false)), log);

            Assert.True(result.IsSuccess);
            Assert.Same(log, result.Success);
            Assert.Equal(new[] { "a", "b", "c" }, log.Steps);
            // The runner signals running true before the first step and false after the last, once
            // each.
            Assert.Equal(new[] { true, false }, running);
        }

        [Fact]
        public void IterativeRunStopsAtTheFirstFailureAndHandsItBack()
        {
            var runner = new Runner();
            Result<Log, string> result = null;

            runner.Run(Build(("a", false), ("b", true), ("c", false)), ref result);

            Assert.True(result.IsFailure);
            Assert.Equal("b failed", result.Failure);
            // The failed result still carries the container, and c is missing from its log because
            // the run stopped after b.
            Assert.Equal(new[] { "a", "b" }, result.Success.Steps);
        }
    }
}
