// The "Rating" scene: the rate-us dialog that ElrevanVideoControl.ExitApp opens instead of quitting after
// ten plays. The canvas carries ElrevanRatingControl and the "Image" child whose logo it picks; the dialog
// holds the prompt Text and the four buttons.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static partial void BuildRating()
        {
            var canvas = Make("Canvas", (Transform)null, typeof(RectTransform), typeof(Canvas));
            Make("Image", canvas, typeof(RectTransform), typeof(Image));
            var dialog = Make("RatingDialog", canvas, typeof(RectTransform), typeof(Image));
            var rating = canvas.AddComponent<ElrevanRatingControl>();
            rating.ratingDialog = dialog;
            rating.Ratingus = Make("Ratingus", dialog, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
            foreach (var button in new[] { "Sure", "RemindLater", "NoThanks", "Quit" })
                Make(button, dialog, typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Button>()
                    .onClick.AddPersistentListener(rating, "Click" + button + "Button");
        }
    }
}
