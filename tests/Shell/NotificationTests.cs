using System.Linq;
using Example;
using Xunit;

namespace Game.Tests
{
    public class NotificationTests : ShellTest
    {
        // An order drawn during the serve is announced in a notification that slides in and goes after a while.
        [Fact]
        public void NewOrderIsAnnouncedThenGoes()
        {
            StartCareer();

            GameStart.StepUntil(() => RecipesManager.Me.currentRecipes.Count > 0, 600f, "an order", 0.25f);
            GameStart.Step(0.1f);

            var shown = GUIKitchen.Me.notifications.GetComponentsInChildren<GUINotificationWithOrders>().Single();
            Assert.Equal(RecipesManager.Me.currentRecipes[0], shown.MyRecipe);
            Assert.Equal(OrderNotificationType.New, shown.Type);
            Assert.Contains(shown.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text == "New order!");
            Assert.NotNull(shown.transform.parent.GetComponent<GUINotificationSocket>());

            GameStart.StepUntil(() => shown == null, Constants.Me.NotificationDuration + 5f, "the notification to go", 0.1f);
        }

        // A fame level notification shows the stars of the new level; an unchanged level shows nothing.
        [Theory]
        [InlineData(0, 1, 1)]
        [InlineData(1, 1, 0)]
        public void FameLevelIsAnnouncedWhenItChanges(int previous, int next, int shown)
        {
            StartCareer();

            GUIKitchen.Me.notifications.Notify(NotificationType.NewFameLevel, new[] { previous, next });
            GameStart.Step(0.1f);

            Assert.Equal(shown, GUIKitchen.Me.notifications.GetComponentsInChildren<GUINotificationFameLevel>().Length);
        }
    }
}
