/*
 * Describes one one-touch button by index, link name and data, parameter file and image file, with
 * a compact ToString and a value comparison.
 */
using System;

namespace telterex.cl
{
    public class OneTouchBtnData
    {
        int index;
        string linkName;
        string linkData;
        string prmFileName;
        string imageFileName;

        public override string ToString()
        {
            // Null strings format as empty text; for example, index 2 with only linkName "Home"
            // gives idx:2,lnkNm:Home,lnkDt:,prm:,img:.
            return string.Format("idx:{0},lnkNm:{1},lnkDt:{2},prm:{3},img:{4}", index, linkName, linkData, prmFileName, imageFileName);
        }

        /// <summary>
        /// Two nulls count as equal and a single null as unequal. Otherwise all five fields must
        /// match, with strings compared by value through ==, so two distinct objects holding the
        /// same values return true.
        /// </summary>
        public static bool CompareBtnsVal(OneTouchBtnData btn1, OneTouchBtnData btn2)
        {
            if (btn1 == null && btn2 == null)
                return true;

            if ((btn1 == null && btn2 != null) || 
                (btn2 == null && btn1 != null)) 
                return false;

            if ((btn1.ImageFileName != btn2.ImageFileName) ||
                (btn1.Index != btn2.Index) ||
                (btn1.LinkData != btn2.LinkData) ||
                (btn1.LinkName != btn2.LinkName) ||
                (btn1.PrmFileName != btn2.PrmFileName)) 
                return false;

            return true;
        }

        public int Index
        {
            get { return index; }
            set { index = value; }
        }        
        
        public string LinkName
        {
            get { return linkName; }
            set { linkName = value; }
        }
        
        public string LinkData
        {
            get { return linkData; }
            set { linkData = value; }
        }
        
        public string PrmFileName
        {
            get { return prmFileName; }
            set { prmFileName = value; }
        }        
        
        public string ImageFileName
        {
            get { return imageFileName; }
            set { imageFileName = value; }
        }        
    }
}
