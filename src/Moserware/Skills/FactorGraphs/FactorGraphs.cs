using System;
using System.Collections.Generic;
using System.Linq;

namespace Moserware.Skills.FactorGraphs
{
    /// <summary>
    /// Represents the base abstraction for going through the 
    /// factor graph and updating messages on nodes.
    /// </summary>
    public abstract class Schedule<T>
    {
        /// <summary>
        /// The name is used only by ToString.
        /// </summary>
        private readonly string _Name;

        /// <summary>
        /// Visits down the graph.
        /// </summary>
        /// <param name="depth">Depth of the graph.</param>
        /// <param name="maxDepth">Maximum depth to visit.</param>
        public abstract double Visit(int depth, int maxDepth);

        /// <summary>
        /// Visits down the graph.
        /// </summary>
        public double Visit()
        {
            // The root visit starts at depth -1 with maxDepth 0. The implementations here only
            // pass depth along and never compare it.
            return Visit(-1, 0);
        }

        protected Schedule(string name)
        {
            _Name = name;
        }

        /// <summary>
        /// Returns the name of the schedule.
        /// </summary>
        public override string ToString()
        {
            return _Name;
        }
    }

    /// <summary>
    /// Represents a schedule on a node in the factor graph.
    /// </summary>
    public class ScheduleStep<T> : Schedule<T>
    {
        private readonly Factor<T> _Factor;
        private readonly int _Index;

        /// <summary>
        /// Constructs a step for updating <paramref name="factor"/> on the <paramref name="index"/> arc.
        /// </summary>
        public ScheduleStep(string name, Factor<T> factor, int index)
            : base(name)
        {
            _Factor = factor;
            _Index = index;
        }

        /// <summary>
        /// Visits the factor in the graph at the index, updating its message.
        /// </summary>
        public override double Visit(int depth, int maxDepth)
        {
            // The returned delta is the change the factor reports for this message update. Loops
            // use it to decide when to stop.
            return _Factor.UpdateMessage(_Index);
        }
    }

    /// <summary>
    /// Represents a sequence of steps from the factor graph.
    /// </summary>
    public class ScheduleSequence<TValue, TSchedule> : Schedule<TValue>
        where TSchedule : Schedule<TValue>
    {
        /// <summary>
        /// The enumerable is kept as given and enumerated again on every Visit, so a lazy sequence
        /// is re-evaluated each time.
        /// </summary>
        private readonly IEnumerable<TSchedule> _Schedules;

        public ScheduleSequence(string name, IEnumerable<TSchedule> schedules) : base(name)
        {
            _Schedules = schedules;
        }

        /// <summary>
        /// Visits the child graph and returns the maximum change that was 
        /// observed as a result of visiting.
        /// </summary>
        public override double Visit(int depth, int maxDepth)
        {
            // We just need to return the maximum delta we found to continue execution.
            double maxDelta = 0;
            // Starting from 0 means an empty sequence returns 0 and negative deltas never win the
            // maximum.
            foreach(TSchedule child in _Schedules)
            {
                maxDelta = Math.Max(child.Visit(depth + 1, maxDepth), maxDelta);
            }
            
            return maxDelta;
        }
    }

    /// <summary>
    /// Represents a sequence of schedules.
    /// </summary>
    public class ScheduleSequence<TValue> : ScheduleSequence<TValue, Schedule<TValue>>
    {
        public ScheduleSequence(string name, IEnumerable<Schedule<TValue>> schedules)
            : base(name, schedules)
        {
        }
    }

    /// <summary>
    /// Represents a sequence that repeatedly executes a schedule until the execution completes.
    /// </summary>
    public class ScheduleLoop<T> : Schedule<T>
    {
        private readonly double _MaxDelta;
        private readonly Schedule<T> _ScheduleToLoop;

        /// <summary>
        /// Constructs a looping schedule that visits <paramref name="scheduleToLoop"/> until the maximum delta
        /// encountered is less than the delta parameter.
        /// </summary>
        /// <param name="name">Name of the schedule (for debugging purposes).</param>
        /// <param name="scheduleToLoop">The schedule to loop.</param>
        /// <param name="maxDelta">The maximum delta for which the loop should stop executing.</param>
        public ScheduleLoop(string name, Schedule<T> scheduleToLoop, double maxDelta)
            : base(name)
        {
            _ScheduleToLoop = scheduleToLoop;
            _MaxDelta = maxDelta;
        }

        /// <summary>
        /// Visits the schedule that is looping until the maximum delta
        /// encountered is less than what we were initialized with.
        /// It's that easy.
        /// </summary>
        public override double Visit(int depth, int maxDepth)
        {
            // The child is always visited at least once. The loop ends only when a visit reports a
            // delta at or below _MaxDelta.
            double delta = _ScheduleToLoop.Visit(depth + 1, maxDepth);

            while(delta > _MaxDelta)
            {
                delta = _ScheduleToLoop.Visit(depth + 1, maxDepth);
            }

            // The returned delta is always at or below _MaxDelta.
            return delta;
        }
    }
}
