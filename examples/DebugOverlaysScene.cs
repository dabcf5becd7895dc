// The "DebugOverlays" scene: the project's debug scripts, which no scene of the app loads, put together
// so that they run: FPSDisplay and TEST2 over one player ("VideoManager", which TEST2 loads with the saved
// "videoPath" and FPSDisplay reloads on L or a touch), TestScript, LoadImg with the sphere whose
// material gets the 360 picture, and the player engine and start delay page (CanvasMediaPlayerSelect: a
// button per engine, the delay slider, whose saved delay the next load takes, and the resolution list).
using System;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildDebugOverlays()
        {
            new GameObject("GvrViewerMain", typeof(GvrViewer));
            var player = new GameObject("VideoManager").AddComponent<monoflow.MPMP>();
            new GameObject("FPSDisplay").AddComponent<FPSDisplay>().player = player;
            new GameObject("TEST2").AddComponent<TEST2>().VideoManager = player;
            new GameObject("TestScript", typeof(TestScript));
            var sphere = new GameObject("Sphere", typeof(MeshFilter), typeof(MeshRenderer));
            sphere.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Texture")) { name = "Sphere" };
            new GameObject("LoadImg").AddComponent<LoadImg>().targetSphere = sphere;

            var page = UiObject("CanvasMediaPlayerSelect", null, typeof(Canvas), typeof(MediaPlayerSelect), typeof(setStartPlayDelay));
            foreach (IjkMediaPlayer engine in Enum.GetValues(typeof(IjkMediaPlayer)))
                BarButton(engine.ToString(), page, page.GetComponent<MediaPlayerSelect>(), "SetVideoPlayer", (int)engine);
            var delay = UiSlider("PlayDelay", page);
            delay.maxValue = 5f;
            delay.onValueChanged.AddPersistentListener(page.GetComponent<setStartPlayDelay>(), "onSetPlayDelaySeconds");
            BarButton("MpdResolutionList", page, page.GetComponent<setStartPlayDelay>(), "getMpdResolutionList");
        }
    }
}
