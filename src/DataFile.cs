/*
 * Keeps one FileObject of test settings, calibration values and two ArrayLists of voltage samples,
 * and saves or loads it as a whole with BinaryFormatter. WriteToFile serializes the current
 * fileObject, while ReadFromFile replaces it with the deserialized object, passing every type
 * through FileObjectBinder. Both methods catch any exception, show a warning box and return false
 * rather than throwing. InvertString stands apart from the file methods.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace McSnapper
{
    class DataFile
    {
        /// <summary>
        /// Any value placed in the two ArrayLists must be a primitive, string or decimal, or
        /// ReadFromFile will fail in the binder even though the write succeeded.
        /// </summary>
        [Serializable]
        public class FileObject {
            public string strFileTimeStamp;
            public string CouponID;
            public int NumDataPoints;
            public int SamplingRate;
            public string OperatorNumber;
            public string JobNumber;
            public string WallThickness;
            public string Width;
            public string Notes;
            public double MillivoltsPerPoundforForce;
            public double VoltsPerInchforPosition;
            public double MillivoltsOffsetforPoundForce;
            public double VoltsOffsetforInchPosition;
            public string strVersionNum; //version number for MCS
            public ArrayList aListForceVolts; //array of force values in volts
            public ArrayList aListPositionInVolts; //array of position values in volts
            public string AppendedNotes;
            public FileObject() { }
        }

        //only lets the types of a FileObject be read back from a file
        private sealed class FileObjectBinder : SerializationBinder {
            /// <summary>
            /// Types are matched by full name only, ignoring assemblyName; Type.GetType with false
            /// gives null for an unresolvable name, which falls through to the throw.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName) {
                if (typeName == typeof(FileObject).FullName) {
                    return typeof(FileObject);
                }
                if (typeName == typeof(ArrayList).FullName) {
                    return typeof(ArrayList);
                }
                Type t = Type.GetType(typeName, false);
                if (t != null && (t.IsPrimitive || t == typeof(string) || t == typeof(decimal))) {
                    return t;
                }
                throw new SerializationException("Unexpected type in MCS file: " + typeName);
            }
        }

        /// <summary>
        /// Starts with null strings and lists and zero numbers until callers fill it or a read
        /// replaces it.
        /// </summary>
        public FileObject fileObject = new FileObject(); //object to save in binary file
        public DataFile() { }

        /// <summary>
        /// Null or empty input returns an empty string rather than null.
        /// </summary>
        public string InvertString(string strIn) {
            char[] chIn;
            string strReturn = "";

            if (strIn != null && strIn.Length > 0) {
                chIn = strIn.ToCharArray();
                for (int i = 0; i < strIn.Length; i++) {
                    // Flips every bit of each 16-bit char, so 'A' (0x0041) becomes 0xFFBE;
                    // applying the method twice restores the input.
                    chIn[i] = (char)~chIn[i];
                }
                strReturn = new string(chIn);
            }
            return strReturn;
        }

        public bool WriteToFile(string strFileName) {
            try { //Write McsObject to binary file
                IFormatter formatter = new BinaryFormatter();
                // FileMode.Create truncates an existing file, so a failed serialize can leave it
                // partly written.
                using (Stream stream = new FileStream(strFileName, FileMode.Create, FileAccess.Write, FileShare.None)) {
                    formatter.Serialize(stream, fileObject);
                }
            }
            catch (Exception e) {
                MessageBox.Show(e.Message, "Write to MCS File", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // True only when the write went through; a failed write shows a warning and returns false.
            return true;
        }

        public bool ReadFromFile(string strFileName) {
            try {
                IFormatter formatter = new BinaryFormatter();
                // Without this binder the formatter would create whatever types the file names.
                formatter.Binder = new FileObjectBinder();
                using (Stream stream = new FileStream(strFileName, FileMode.Open, FileAccess.Read, FileShare.None)) {
                    fileObject = (FileObject)formatter.Deserialize(stream);
                }
            }
            catch (Exception e) {
                MessageBox.Show(e.Message, "Read from MCS File", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // True only when the read went through; after a failed read fileObject is left unchanged.
            return true;
        }
    }
}
