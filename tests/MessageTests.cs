/*
 * Checks the parts of ChatterBotDA that need no database, which are text expansion and clock-based
 * messages. It also checks the user map of the DataStore singleton. These tests sit outside the
 * Database collection.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace MARViN.Tests
{
    public class MessageTests
    {
        [Fact]
        public void CheckDictionaryReplacesLoweredTextAndExpandsCmdr()
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("lol", "Laughing Out Loud");

            // The input is lowered before lookup, so LOL matches the key lol, and cmdr becomes
            // commander. The expected double space and trailing space are part of the output.
            Assert.Equal("laughing out loud  commander ", ChatterBotDA.CheckDictionary("LOL cmdr", dic));
        }

        [Fact]
        public void DataStoreKeepsUsersByKey()
        {
            User user = new User();
            DataStore.GetInstance().AddUser("dataStoreTest", user);

            Assert.Same(user, DataStore.GetInstance().GetUser("dataStoreTest"));
            Assert.Null(DataStore.GetInstance().GetUser("nobody"));
            // The singleton keeps the key between calls, so adding the same key again throws
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => DataStore.GetInstance().AddUser("dataStoreTest", new User()));
        }

        [Fact]
        public void DayAndTimeMessagesFollowTheClock()
        {
            int hour = DateTime.Now.Hour;
            // Hours 0–11 give morning, 12–17 afternoon and 18–23 evening; at 17:59 the hour is 17,
            // so the word is afternoon.
            Assert.Equal(hour < 12 ? "morning" : hour < 18 ? "afternoon" : "evening", ChatterBotDA.GetTimeOfDay());

            string day = DateTime.Now.DayOfWeek.ToString();
            Assert.Equal(day, ChatterBotDA.GetDayOfTheWeek());
            if (DateTime.Now.DayOfWeek == DayOfWeek.Thursday)
            {
                Assert.Equal("Hello Thursday, my almost Friday friend", ChatterBotDA.DayMessage(2));
            }
            else
            {
                Assert.Equal("Aren't " + day + "s boring!", ChatterBotDA.DayMessage(2));
                Assert.Equal("", ChatterBotDA.DayMessage(7));
                // Index 0 picks among messages at random, so 100 calls should give more than one
                // distinct text.
                HashSet<string> messages = new HashSet<string>();
                for (int i = 0; i < 100; i++)
                {
                    messages.Add(ChatterBotDA.DayMessage(0));
                }
                Assert.True(messages.Count > 1);
            }

            // Only the first eight characters of DatabaseDateTimeFormat are checked, as year,
            // month and day.
            Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), DateTime.Now.ToString(ChatterBotDA.DatabaseDateTimeFormat).Substring(0, 8));
            Assert.True((DateTime.Now - ChatterBotDA.GetDayStartTime(DateTime.Today)).TotalSeconds < 5);
            Assert.True((DateTime.Now - ChatterBotDA.GetDayEndTime(DateTime.Today)).TotalSeconds < 5);
        }
    }
}
