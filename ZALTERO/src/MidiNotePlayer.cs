/*
 * Plays MIDI notes on the first output device, channel 0, for COM callers. Presses that arrive
 * through NoteON are collected and sent together once 100 ms pass without another press. NoteOFF
 * sends those pending presses at once and then sends its release after a 60 ms pause, so a quick
 * tap still sounds. NotesON, AllNotesOFF, ChangeProgram and SetVolume send straight to the device.
 * When no device could be opened, outDevice stays null and every send is skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Timers;
using Sanford.Multimedia.Midi;

namespace ZALTERO
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("B0B74711-9A18-4053-A13A-3A2CBCC6C231")]
    public class MidiNotePlayer
    {
        OutputDevice outDevice;
        private System.Timers.Timer timer;
        private System.Diagnostics.Stopwatch stopwatch;
        /// <summary>
        /// Pause taken before each NoteOff in Timer_Elapsed, so a note released right after it was
        /// pressed still plays for at least this long.
        /// </summary>
        private const int minTimeOfPlayingNoteInMsec = 60;

        /// <summary>
        /// Presses waiting for the timer; every Timer_Elapsed run sends them and empties the list.
        /// </summary>
        List<int> pressedNotes = new List<int>();
        /// <summary>
        /// Releases waiting to be sent; NoteOFF adds one and then runs the flush at once.
        /// </summary>
        List<int> releasedNotes = new List<int>();

        public MidiNotePlayer()
        {
            timer = new System.Timers.Timer();
            timer.Elapsed += new System.Timers.ElapsedEventHandler(Timer_Elapsed);
            // Single-shot: it fires once, 100 ms after the last resetTimer call, and stays stopped
            // until the next NoteON.
            timer.AutoReset = false;
            timer.Interval = 100;
            timer.Enabled = false;

            stopwatch = new System.Diagnostics.Stopwatch();

            // With no MIDI output device, the constructor returns and leaves outDevice null.
            if (OutputDeviceBase.DeviceCount == 0)
            {
                Logger2Pipe.GetInstance().Write_WARN("DeviceCount == 0", this);
                return;
            }
            try
            {
                this.outDevice = new OutputDevice(0);
            }
            catch (Exception ex)
            {
                Logger2Pipe.GetInstance().Write_WARN(ex, this);
                // One retry after disposing whatever device may exist; if the second open also
                // fails, outDevice remains null.
                ReleaseMe();    /*if have something to clear*/
                try
                {
                    this.outDevice = new OutputDevice(0);
                }
                catch (Exception ex_)
                {
                    Logger2Pipe.GetInstance().Write_ERROR(ex_, this);   /*don't know what else can do?*/

                }
            }
        }

        /// <summary>
        /// Runs on a timer thread, or directly from NoteOFF with null arguments. It sends all
        /// pending presses before any release, so a note pressed and released within the wait gets
        /// its NoteOn before its NoteOff.
        /// </summary>
        void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            timer.Stop();


            string dS = String.Format("Size= {0}", pressedNotes.Count);
            Logger2Pipe.GetInstance().Write_DEBUG(dS, this);
            // Iterates a ToList copy, so the loop walks a fixed snapshot of the list.
            foreach (int note in pressedNotes.ToList())
            {
                // Velocity 127 is the MIDI maximum, so every press plays at full strength.
                if (outDevice != null) outDevice.Send(new ChannelMessage(ChannelCommand.NoteOn, 0, note, 127));
            }
            pressedNotes.Clear();

            foreach (int note in releasedNotes.ToList())
            {
                // Sleeps 60 ms per released note, so flushing three releases blocks the caller for
                // 180 ms.
                System.Threading.Thread.Sleep(minTimeOfPlayingNoteInMsec);
                if (outDevice != null) outDevice.Send(new ChannelMessage(ChannelCommand.NoteOff, 0, note, 00));
            }
            releasedNotes.Clear();
        }

        /// <summary>
        /// Stop followed by Start restarts the countdown, so presses that come less than 100 ms
        /// apart keep postponing the flush until the last one.
        /// </summary>
        void resetTimer()
        {
            timer.Stop();
            timer.Start();
        }


        public void NoteON(int note)
        {
            stopwatch.Start();

            String logStr = String.Format("NoteON({0})", note);
            Logger2Pipe.GetInstance().Write_DEBUG(logStr, this);
            resetTimer();


            pressedNotes.Add(note);
        }

        /// <summary>
        /// Sends NoteOn at once, bypassing the timer, for each numeric part of a '|'-separated
        /// list. Parts that fail to parse are skipped, so "60|64|x|67" sends 60, 64 and 67.
        /// </summary>
        public void NotesON(string notesWithDelimiter)
        {
            string[] tab = notesWithDelimiter.Split('|');

            List<int> tmp = new List<int>();
            foreach (string itt in tab)
            {
                int parsedNote = 0;
                bool parseRes = Int32.TryParse(itt, out parsedNote);
                if (parseRes)
                {
                    tmp.Add(parsedNote);
                }
            }

            foreach (int x in tmp)
            {
                if (outDevice != null) outDevice.Send(new ChannelMessage(ChannelCommand.NoteOn, 0, x, 127));
            }

        }

        public void NoteOFF(int note)
        {
            String logStr = String.Format("NoteOFF({0})", note);
            Logger2Pipe.GetInstance().Write_DEBUG(logStr, this);

            // The release is queued rather than sent, so the flush below can first send any
            // presses still waiting.
            releasedNotes.Add(note);

            /*stop the timer imediately and play whatever was "down already"*/
            Timer_Elapsed(null, null);
        }

        /// <summary>
        /// Controller 123 is the MIDI All Notes Off message and silences every sounding note on
        /// channel 0; it does not touch pressedNotes or releasedNotes.
        /// </summary>
        public void AllNotesOFF()
        {
            ChannelMessageBuilder builder = new ChannelMessageBuilder();
            builder.MidiChannel = 0;
            builder.Command = ChannelCommand.Controller;
            builder.Data1 = 123;
            builder.Data2 = 0;
            builder.Build();
            if (outDevice != null) outDevice.Send(builder.Result);
        }

        public void ChangeProgram(int program)
        {
            // Program Change on channel 0, with the value sent as given.
            if (outDevice != null) outDevice.Send(new ChannelMessage(ChannelCommand.ProgramChange, 0, program));
        }

        /// <summary>
        /// Controller 7 is MIDI channel volume; the percentage is first scaled to 0–127.
        /// </summary>
        public void SetVolume(int volumeInPercentage)
        {
            ChannelMessageBuilder builder = new ChannelMessageBuilder();
            builder.MidiChannel = 0;
            builder.Command = ChannelCommand.Controller;
            builder.Data1 = 7;
            builder.Data2 = scalePercentageTo0_127(volumeInPercentage);
            builder.Build();
            if (outDevice != null) outDevice.Send(builder.Result);
        }

        /// <summary>
        /// Clamps to 0 at or below 0, and to 127 from 99 upward. Otherwise it uses integer
        /// arithmetic: 50 gives 127*50/100 = 63, and 98 gives 124.
        /// </summary>
        private int scalePercentageTo0_127(int percentage)
        {
            if (percentage <= 0)
            {
                return 0;
            }
            if (percentage >= 99)
            {
                return 127;
            }
            else
            {
                return 127 * percentage / 100;
            }
        }

        /// <summary>
        /// Disposes the open device, if there is one; the constructor also calls it before its
        /// retry.
        /// </summary>
        public void ReleaseMe()
        {
            if (this.outDevice != null)
            {
                this.outDevice.Dispose();
            }
        }
    }
}
