/*
 * Tests DateInput and TimeInput by typing characters through their protected OnKeyPress on a shown
 * form, then moving focus to another button. The tests then check the completed text, the parsed
 * value, year expansion, bounds, empty handling, invalid dates and times, and the seconds part.
 */
using System;
using System.Windows.Forms;
using Nemesis.UI.Controls;
using Xunit;

namespace Nemesis.UI.Tests
{
    public class InputTests : IDisposable
    {
        private readonly Form form = new Form();
        private readonly Button next = new Button();

        public InputTests()
        {
            form.Controls.Add(next);
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        /// <summary>
        /// Focuses the box, types the keys as a key press does, then moves the focus away.
        /// </summary>
        private T Type<T>(T box, string keys) where T : MaskedTextBox
        {
            // The box is added only once, so the same box can be typed into again, as the
            // empty-input cases do.
            if (box.Parent == null)
                form.Controls.Add(box);
            box.Focus();
            // DoEvents processes the pending focus messages before the keys are sent, and again
            // after the focus leaves.
            Application.DoEvents();
            // Calling OnKeyPress directly feeds each character as a key press would, with no real
            // keyboard input.
            Action<KeyPressEventArgs> press = Protected.Method<Action<KeyPressEventArgs>>(box, "OnKeyPress");
            foreach (char key in keys)
                press(new KeyPressEventArgs(key));
            next.Focus();
            Application.DoEvents();
            return box;
        }

        [Fact]
        public void DateInput_CompletesTypedPartsAndParsesWithinBounds()
        {
            DateInput date = Type(new DateInput(), "7.3.26");
            Assert.Equal("07.03.2026", date.Text);
            Assert.Equal(new DateTime(2026, 3, 7), date.Value);
            Assert.True(date.IsValid);

            // Two-digit years expand by century: here 99 becomes 1999, 49 becomes 2049 and 50
            // becomes 1950.
            Assert.Equal("31.12.1999", Type(new DateInput(), "31.12.99").Text);
            Assert.Equal("01.01.2049", Type(new DateInput(), "1.1.49").Text);
            Assert.Equal("01.01.1950", Type(new DateInput(), "1.1.50").Text);

            // A minimum after the value makes it invalid; a minimum and maximum both equal to the
            // value keep it valid, so the bounds are inclusive.
            date.MinValue = new DateTime(2026, 3, 8);
            Assert.False(date.IsValid);
            date.MinValue = new DateTime(2026, 3, 7);
            date.MaxValue = new DateTime(2026, 3, 7);
            Assert.True(date.IsValid);

            // Setting a Value outside the bounds still updates the text, but IsValid becomes
            // false.
            date.Value = new DateTime(2025, 12, 31);
            Assert.Equal("31.12.2025", date.Text);
            Assert.False(date.IsValid);

            DateInput empty = new DateInput();
            Assert.True(empty.IsEmpty);
            Assert.False(empty.IsValid);
            empty.AllowEmpty = true;
            Assert.True(empty.IsValid);
            Assert.Null(empty.Value);
            Assert.False(Type(empty, "3").IsEmpty);
            // 31.02.2026 is not a real date, so it is invalid.
            Assert.False(Type(new DateInput(), "31.02.2026").IsValid);
        }

        [Fact]
        public void TimeInput_CompletesTypedPartsAndFollowsShowSeconds()
        {
            TimeInput time = Type(new TimeInput(), "9.5");
            Assert.Equal("09:05", time.Text);
            Assert.True(time.IsValid);
            Assert.Equal(new TimeSpan(9, 5, 0), time.Value.Value.TimeOfDay);

            TimeInput seconds = Type(new TimeInput { ShowSeconds = true }, "14.5.7");
            Assert.Equal("14:05:07", seconds.Text);
            Assert.Equal(new TimeSpan(14, 5, 7), seconds.Value.Value.TimeOfDay);
            seconds.ShowSeconds = false;
            // With ShowSeconds off, 08:00:59 is shown as 08:00: the seconds are dropped, not
            // rounded.
            seconds.Value = DateTime.Today.AddHours(8).AddSeconds(59);
            Assert.Equal("08:00", seconds.Text);

            // Hour 25 is out of range, so the time is invalid.
            Assert.False(Type(new TimeInput(), "25.0").IsValid);
            TimeInput empty = new TimeInput();
            Assert.True(empty.IsEmpty);
            Assert.False(empty.IsValid);
            empty.AllowEmpty = true;
            Assert.True(empty.IsValid);
            Assert.Null(empty.Value);
        }
    }
}
