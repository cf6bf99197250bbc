/*
 * Keeps named int, float and bool player values in memory. Stored ints and floats carry a random
 * per-session offset, so the raw numbers in memory differ from the real ones, and every getter
 * subtracts the same offset. Set replaces a value and Add changes it relative to what is stored.
 * TryConsume subtracts only when enough is available and then tells consume listeners the before
 * and after amounts. Bools are kept without an offset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using OpenFramework;


namespace MrAsghar2
{
    public class PlayerPropertyService : IPlayerPropertyService
    {
        public delegate void IntConsumeDelegate(string propName, int before, int after);
        public delegate void FloatConsumeDelegate(string propName, float before, float after);

        /// <summary>
        /// Both events start with a no-op handler, so they are never null and can be invoked or
        /// scanned without a null check.
        /// </summary>
        IntConsumeDelegate OnIntConsume = delegate (string a, int b, int c) {};
        FloatConsumeDelegate OnFloatConsume = delegate (string a, float b, float c) { };

        int itRnd;
        int fatRnd;

        Dictionary<string, int> itProps = new Dictionary<string, int>();
        Dictionary<string, float> fatProps = new Dictionary<string, float>();
        Dictionary<string, bool> blProps = new Dictionary<string, bool>();

        public GameContext context { get;set;}
        public bool ready{get;set;}

        public void StartService()
        {
        }

        public void StopService()
        {
        }

        public IEnumerator Init()
        {
            // Offsets are redrawn on every Init, with Range's upper bound exclusive, giving 734 to
            // 874233 and 34 to 9652. A value set before Init would be read back shifted by the new
            // offset, so Init must run first.
            itRnd = UnityEngine.Random.Range(734, 874234);
            fatRnd = UnityEngine.Random.Range(34, 9653);
            ready = true;
            yield return null;
        }

        public void SetItValue(string varName, int value)
        {
            // With itRnd = 1000, setting 50 stores 1050, and GetItValue returns 1050 - 1000 = 50.
            if (itProps.ContainsKey(varName))
                itProps[varName] = value + itRnd;
            else
                itProps.Add(varName, value + itRnd);
        }

        public void SetFatValue(string varName, float value)
        {
            if (fatProps.ContainsKey(varName))
                fatProps[varName] = value + fatRnd;
            else
                fatProps.Add(varName, value + fatRnd);
        }

        public void SetBlValue(string varName, bool value)
        {
            if (blProps.ContainsKey(varName))
                blProps[varName] = value;
            else
                blProps.Add(varName, value);
        }

        public int GetItValue(string varName, int defaultValue = 0)
        {
            if (itProps.ContainsKey(varName))
                return itProps[varName] - itRnd;

            return defaultValue;
        }

        public float GetFatValue(string varName, float defaultValue)
        {
            if (fatProps.ContainsKey(varName))
                return fatProps[varName] - fatRnd;

            return defaultValue;
        }

        public bool GetBlValue(string varName, bool defaultValue)
        {
            if (blProps.ContainsKey(varName))
                return blProps[varName];

            return defaultValue;
        }

        public void AddItValue(string varName, int value)
        {
            // An existing entry already carries the offset, so only the raw amount is added: 1050
            // + 20 = 1070, which reads back as 70. A new entry gets the offset the same way
            // SetItValue adds it.
            if (itProps.ContainsKey(varName))
                itProps[varName] = itProps[varName] + value;
            else
                itProps.Add(varName, value + itRnd);
        }

        public void AddFatValue(string varName, float value)
        {
            if (fatProps.ContainsKey(varName))
                fatProps[varName] = fatProps[varName] + value;
            else
                fatProps.Add(varName, value + fatRnd);
        }

        public bool TryConsumeItValue(string varName, int value)
        {
            // A missing property counts as 0. With 100 stored, consuming 30 leaves 70 and raises
            // (name, 100, 70). Consuming 150 returns false and changes nothing.
            var before = GetItValue(varName, 0);
            if (before >= value)
            {
                AddItValue(varName, -Mathf.Abs(value));
                OnIntConsume(varName, before, before - value);
                return true;
            }
            else
                return false;
        }

        public bool TryConsumeFatValue(string varName, float value)
        {
            // Follows the same rule as TryConsumeItValue for floats, with a missing property read
            // as 0.
            var before = GetFatValue(varName, 0);
            if (before >= value)
            {
                AddFatValue(varName, -Mathf.Abs(value));
                OnFloatConsume(varName, before, before - value);
                return true;
            }
            else
                return false;
        }

        public void AddItConsumeListener(IntConsumeDelegate callBack)
        {
            OnIntConsume += callBack;
        }

        public void RemoveItConsumeListener(IntConsumeDelegate callBack)
        {
            // Walks the invocation list from the end and removes the callback once per match, so a
            // callback added several times is removed entirely. Each removal shrinks the list by
            // one as the index drops by one, which keeps the index in range.
            for (int i = OnIntConsume.GetInvocationList().Length - 1; i >= 0; i--)
            {
                if (OnIntConsume.GetInvocationList()[i] == (Delegate)callBack)
                {
                    OnIntConsume -= callBack;
                }
            }
        }

        public void AddFloatConsumeListener(FloatConsumeDelegate callBack)
        {
            OnFloatConsume += callBack;
        }

        public void RemoveFloatConsumeListener(FloatConsumeDelegate callBack)
        {
            for (int i = OnFloatConsume.GetInvocationList().Length - 1; i >= 0; i--)
            {
                if (OnFloatConsume.GetInvocationList()[i] == (Delegate)callBack)
                {
                    OnFloatConsume -= callBack;
                }
            }
        }
    }

}
