/*
 * Renders an instrument's beats into float sample arrays on a background thread that the
 * constructor starts, and caches them in Buffer keyed by beat index. The thread first calculates
 * every beat from 0 up to, but not including, the provider's last beat. It then polls a queue of
 * beats marked for recalculation, sleeping 100 ms whenever that queue is empty. Queue and Dequeue
 * share queueMutex and a set that holds each pending beat at most once, while Buffer access goes
 * through bufferMutex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Aude.Framework.Player;

namespace Aude.Playback
{
    public class TrackBuffer : IDisposable
    {
        public InstrumentReader Reader { get; }
        private bool _stop;

        public Queue<float[]> Data
        {
            get
            {
                lock(bufferMutex)
                {
                    Queue<float[]> q = new Queue<float[]>();
                    // Returns a snapshot with one array per beat from 0 up to the highest
                    // calculated index, filling gaps with zeroed arrays of SamplesPerBeat samples.
                    // For example, keys {0, 2} give three arrays, and the middle one is all zeros.
                    if(Buffer.Count == 0)
                    { 
                        return q;
                    }

                    ulong max = Buffer.Keys.Max();
                    for (ulong i = 0; i <= max; i++)
                    {
                        if (Buffer.ContainsKey(i))
                        {
                            q.Enqueue(Buffer[i]);
                        }
                        else
                        {
                            q.Enqueue(new float[Reader.SamplesPerBeat]);
                        }
                    }

                    return q;
                }
            }
        }

        public bool Complete { get; private set; }

        private object queueMutex = new object();
        private readonly HashSet<ulong> _queuedBeats = new HashSet<ulong>();
        private readonly Queue<ulong> _changedBeatQueue = new Queue<ulong>();
        private object bufferMutex = new object();
        public readonly Dictionary<ulong,float[]> Buffer = new Dictionary<ulong, float[]>();
        private readonly Thread _bufferLoopThread;

        public TrackBuffer(InstrumentReader reader)
        {
            Reader = reader;
            _bufferLoopThread = new Thread(BufferLoop);
            _bufferLoopThread.Start();
        }

        private void EnqueueChangedBeats(IEnumerable<ulong> changedBeats)
        {
            foreach(ulong beat in changedBeats)
            {
                Queue(beat);
            }
        }

        private void BufferLoop()
        {
            ulong end = Reader.BeatProvider.LastBeat();
            for (ulong i = 0; i < end; i++)
            {
                CalculateBeat(i);
            }

            while(!_stop)
            {
                ulong nextBeat;
                if(Dequeue(out nextBeat))
                {
                    CalculateBeat(nextBeat);
                }
                else
                {
                    Thread.Sleep(100);
                }
            }
        }

        public float[] CalculateBeat(ulong beat)
        {
            lock (bufferMutex)
            {
                // Reader.Read runs inside the lock, so Data and GetBeat wait for the whole render
                // of this beat.
                float[] value = Reader.Read(beat);
                Buffer[beat] = value;
                return value;
            }
        }

        public float[] GetBeat(ulong beat)
        {
            // Reads Buffer under bufferMutex, so a beat being calculated is waited for; throws if
            // the beat has not been calculated yet.
            lock (bufferMutex)
            {
                return Buffer[beat];
            }
        }

        public void Queue(ulong beat)
        {
            lock (queueMutex)
            {
                // A beat already waiting in the queue is skipped, so repeated changes before
                // processing collapse into one recalculation.
                if (_queuedBeats.Contains(beat))
                {
                    return;
                }

                _queuedBeats.Add(beat);
                _changedBeatQueue.Enqueue(beat);
            }
        }

        private bool Dequeue(out ulong beat)
        {
            lock (queueMutex)
            {
                if (_changedBeatQueue.Count == 0)
                {
                    beat = 0;
                    return false;
                }

                beat = _changedBeatQueue.Dequeue();
                // Removing the beat from the set once it is taken lets a change made during its
                // recalculation queue it again.
                _queuedBeats.Remove(beat);
                return true;
            }
        }

        public void Dispose()
        {
            // The loop sees this flag only after its current calculation or sleep, and the initial
            // full pass ignores it.
            _stop = true;
        }
    }
}
