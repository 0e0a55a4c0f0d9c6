/*
 * Holds process-wide layout state for forms in SortedLists keyed by form name: position, size,
 * offset from "Form1", z-order number and an active flag. Forms write their own location and size,
 * then call RecalculateOffsets, which derives offsets from those two lists. Two flags let other
 * code stop layout saving and z-order renumbering while they are set.
 */
using System;
using System.Collections;
using Microsoft.VisualBasic;
using System.Drawing;
using System.Collections.Generic;
namespace Obvaza
{
	internal class FormLayoutRegistry
	{
        /// <summary>
        /// Walks ZOrderByForm by index, which is key order and not z-order. For keys "A"→0 and
        /// "B"→1 it returns "A 0|B 1|", and an empty list gives an empty string.
        /// </summary>
        public static string BuildOrderSummary()
        {
            string summary = "";
            for (int i = 0; i < ZOrderByForm.Count; i++)
            {
                summary = string.Format("{0}{1} {2}|", summary, ZOrderByForm.GetKey(i), ZOrderByForm.GetByIndex(i));
            };

            return summary;
        }
        /// <summary>
        /// The offset X is the gap between the right edge of form formName and the right edge of
        /// "Form1". The offset Y is the difference between their top edges. Example: Form1 at
        /// (100,50) with size (800,600) and a tool at (600,80) with size (300,400) gives (0,30).
        /// </summary>
        public static void RecalculateOffsets(string formName)
        {
            // A change to "Form1" moves the reference point, so every other form's offset is
            // recomputed; any other form only updates its own.
            if (formName == "Form1")
            {
                for (int i = 0; i < SizeByForm.Count; i++)
                {
                    // Each name found in SizeByForm is also read from LocationByForm, so both
                    // entries are expected to be written together, as SaveLayout does.
                    string name = (string)SizeByForm.GetKey(i);
                    if ((name != "Form1"))
                    {

                        Point mainLocation = (Point)LocationByForm["Form1"];
                        Point mainSize = (Point)SizeByForm["Form1"];
                        Point location = (Point)LocationByForm[name];
                        Point size = (Point)SizeByForm[name];

                        int X = mainLocation.X + mainSize.X - location.X - size.X;
                        int Y = location.Y - mainLocation.Y;
                        OffsetByForm[name] = new Point(X, Y);
                    };
                };
            }
            else
            {
                // The non-short-circuit & evaluates all three lookups. If the form or "Form1" is
                // not yet recorded, the stored offset is left unchanged.
                if ((LocationByForm.Contains(formName) & (LocationByForm.Contains("Form1") & SizeByForm.Contains("Form1"))))
                {
                    Point mainLocation = (Point)LocationByForm["Form1"];
                    Point mainSize = (Point)SizeByForm["Form1"];
                    Point location = (Point)LocationByForm[formName];
                    Point size = (Point)SizeByForm[formName];

                    int X = mainLocation.X + mainSize.X - location.X - size.X;
                    int Y = location.Y - mainLocation.Y;
                    OffsetByForm[formName] = new Point(X, Y);
                };
            };
        }

        public static bool SuppressLayoutSave = false;
        public static bool SuppressActivationOrder = false;
        /// <summary>
        /// Values are boxed Points, with sizes stored as (Width, Height). SortedList orders its
        /// keys, so index loops over these lists run in name order.
        /// </summary>
        public static System.Collections.SortedList LocationByForm = new System.Collections.SortedList();
        public static System.Collections.SortedList SizeByForm = new System.Collections.SortedList();
        public static System.Collections.SortedList OffsetByForm = new System.Collections.SortedList();
        /// <summary>
        /// Holds int slots, with 0 for the form activated last. ActiveByForm holds 1 or 0 as forms
        /// gain and lose activation.
        /// </summary>
        public static System.Collections.SortedList ZOrderByForm = new System.Collections.SortedList();
        public static System.Collections.SortedList ActiveByForm = new System.Collections.SortedList();
    }
}
