// Stand-in for the speech recognizer Java plug-in (com.mirera.androidplugin.SpeechToText) with a stand-in
// microphone: it hears what the host's "say:<words>" step or a test has queued with QueueSpeech (one
// utterance a call, taken by one listening session) and hears nothing otherwise. A session runs on a worker thread and reports
// its statuses by name to the GameObject and method of setUnityParameter (UnitySendMessage, main thread):
// READY_FOR_SPEECH, BEGINNING_OF_SPEECH when speech comes within the silence length,
// WAITING_RECOGNITION_RESULT after that silence (or stopListening), then RECOGNITION_DONE with the words
// or RECOGNITION_NO_MATCH; after FailNextRecognition, the next session's recognition fails instead (as on a
// lost network) and reports ERROR. The system-dialog form hears the same way and reports only the outcome.
// The status codes are the positions of the callers' SpeechRecognitionStatus; IDLE when no session runs.
using System;
using System.Collections.Generic;
using System.Threading;

namespace com.mirera.androidplugin
{
    public class SpeechToText
    {
        enum Status { IDLE, WAIT_READY_FOR_SPEECH, READY_FOR_SPEECH, BEGINNING_OF_SPEECH, WAITING_RECOGNITION_RESULT, ERROR, RECOGNITION_NO_MATCH, RECOGNITION_DONE }

        const int StartUpMs = 100, MsPerWord = 100, RecognitionMs = 200;
        static readonly SpeechToText single = new SpeechToText();
        static readonly object gate = new object();
        static readonly Queue<string> heard = new Queue<string>();

        string objectName, methodName;
        int silenceLength = 1000, session;
        bool stopRequested;
        static bool failRecognition;
        Status status = Status.IDLE;
        string[] result = new string[0];

        public static SpeechToText getInstance() { return single; }

        // The stand-in microphone: the words of one utterance, heard by the next listening session.
        public static void QueueSpeech(params string[] words)
        {
            lock (gate) { heard.Enqueue(string.Join(" ", words)); Monitor.PulseAll(gate); }
        }

        public void setUnityParameter(string objectName, string methodName, int completeSilenceLength)
        {
            lock (gate) { this.objectName = objectName; this.methodName = methodName; silenceLength = completeSilenceLength; }
        }

        public void startListening(android.app.Activity activity) { Start(false); }
        public void startVoiceDialog(android.app.Activity activity) { Start(true); }

        // The recognizer fails on the next session's speech: ERROR in place of its result.
        public static void FailNextRecognition() { lock (gate) failRecognition = true; }

        // Ends the listening: what was heard so far is recognized.
        public void stopListening() { lock (gate) { stopRequested = true; Monitor.PulseAll(gate); } }

        // Drops the session without a further report.
        public void cancelListening()
        {
            lock (gate) { session++; status = Status.IDLE; Monitor.PulseAll(gate); }
        }

        public int getSpeechRecognitionStatus() { lock (gate) return (int)status; }
        public string[] getRecognitionResult() { lock (gate) return (string[])result.Clone(); }

        void Start(bool dialog)
        {
            int id;
            lock (gate)
            {
                if (status != Status.IDLE) { Send(Status.ERROR); return; }
                id = ++session;
                status = Status.WAIT_READY_FOR_SPEECH;
                stopRequested = false;
                result = new string[0];
            }
            new Thread(() => Listen(id, dialog)) { IsBackground = true, Name = "SpeechRecognizer" }.Start();
        }

        void Listen(int id, bool dialog)
        {
            string words = null;
            lock (gate)
            {
                if (!Wait(id, StartUpMs) || !Report(id, Status.READY_FOR_SPEECH, dialog)) return;
                // Speech has to start within the silence length (and before stopListening).
                if (!Wait(id, silenceLength, () => heard.Count > 0 || stopRequested)) return;
                if (heard.Count > 0 && !stopRequested)
                {
                    words = heard.Dequeue();
                    if (!Report(id, Status.BEGINNING_OF_SPEECH, dialog)) return;
                    if (!Wait(id, MsPerWord * words.Split(' ').Length + silenceLength, () => stopRequested)) return;
                }
                if (!Report(id, Status.WAITING_RECOGNITION_RESULT, dialog) || !Wait(id, RecognitionMs)) return;
                status = Status.IDLE;
                if (failRecognition) { failRecognition = false; Send(Status.ERROR); return; }
                result = words == null ? new string[0] : new[] { words };
                Send(words == null ? Status.RECOGNITION_NO_MATCH : Status.RECOGNITION_DONE);
            }
        }

        // Waits, holding gate, for the time or until done; false when the session was cancelled meanwhile.
        bool Wait(int id, int ms, Func<bool> done = null)
        {
            long deadline = Environment.TickCount64 + ms;
            for (long left = ms; session == id && left > 0 && (done == null || !done()); left = deadline - Environment.TickCount64)
                Monitor.Wait(gate, (int)left);
            return session == id;
        }

        bool Report(int id, Status next, bool dialog)
        {
            if (session != id) return false;
            status = next;
            if (!dialog) Send(next);
            return true;
        }

        void Send(Status s)
        {
            if (objectName != null && methodName != null)
                com.unity3d.player.UnityPlayer.UnitySendMessage(objectName, methodName, s.ToString());
        }
    }
}
