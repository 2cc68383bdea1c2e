/*
 * Owns the animation and the per-joint color levels, and loads the recorded motion from a text
 * file. Initialize must run before playback: LoadQuaternions reads a frame-count header, then one
 * line per frame of six x,y,z,w quaternions, feeds each valid line into the quaternion set channel
 * by channel, and finally converts the whole set to Unity's axes. Color levels are keyed by
 * lower-cased joint name; bone scripts register them and read them back every physics step.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;

namespace Booster
{
	public class BoosterManager
	{
		protected StreamWriter DebugStream;
		public BoosterAnimation Animation = new BoosterAnimation();
		public Dictionary<string, int> JointColorLevel = new Dictionary<string, int>();

		public Vector3 PositionScale = new Vector3(5.2f, 5.2f, 5.2f);
		public Vector3 PositionOffset = new Vector3(0f, 0f, 4.4f);

		public void Initialize()
		{
			LoadQuaternions();
		}

		public bool Update(bool isPlaying)
		{
			return Animation.Update(isPlaying);
		}

		public void WriteDebugInfo(string info)
		{
			try
			{
				if (DebugStream == null)
				{
					DebugStream = new StreamWriter("log.dbg");
				}
				if (DebugStream == null)
				{
					return;
				}

				DebugStream.WriteLine(info);
				DebugStream.Flush();
			}
			catch (Exception)
			{
			}
		}

		public void ClearJointColorLevels()
		{
			// Keys are copied first because assigning through the indexer while enumerating Keys
			// can invalidate the enumerator.
			foreach (string key in new List<string>(JointColorLevel.Keys))
			{
				JointColorLevel[key] = 0;
			}
		}

		public void AddJointColorLevel(string name)
		{
			// Every accessor lower-cases the name, so "LElbow" and "lelbow" share one entry; a
			// name already present keeps its level.
			if (!JointColorLevel.ContainsKey(name.ToLower()))
			{
				JointColorLevel.Add(name.ToLower(), 0);
			}
		}

		public void SetJointColorLevel(string name, int jointLevel)
		{
			// Unregistered names are ignored here and read back as 0.
			if (JointColorLevel.ContainsKey(name.ToLower()))
			{
				JointColorLevel[name.ToLower()] = jointLevel;
			}
		}

		public int GetJointColorLevel(string name)
		{
			if (JointColorLevel.ContainsKey(name.ToLower()))
			{
				return JointColorLevel[name.ToLower()];
			}

			return 0;
		}

		public Quaternion GetCharacterLocalQuaterion(int channel)
		{
			// The current frame is used only when in range; otherwise frame 0 is read, or identity
			// when nothing is loaded and no override is set.
			if (Animation.CurrentFrame >= 0 && Animation.CurrentFrame < Animation.NumFrames)
			{
				return Animation.QuaternionSet.GetLocalQuaternion(channel, Animation.CurrentFrame);
			}
			else if (Animation.QuaternionSet.IsOverrideFrame)
			{
				return Animation.QuaternionSet.GetLocalQuaternion(channel, 0);
			}

			if (Animation.NumFrames == 0)
			{
				return Quaternion.identity;
			}

			return Animation.QuaternionSet.GetLocalQuaternion(channel, 0);
		}

		public BoosterQuaternionFrame ParseQuaternion(string line)
		{
			char[] colons = { ':' };
			char[] commas = { ',' };

			// Example: "0,0,0,1:0,0.7,0,0.7" gives two quaternions. A part without exactly four
			// items, such as an empty tail after a final colon, is skipped, while a number that
			// fails to parse in the current culture's format ends the line early.
			string[] joints = line.Split(colons);
			BoosterQuaternionFrame frame = new BoosterQuaternionFrame();
			for (int i = 0; i < joints.Length; i++)
			{
				string[] items = joints[i].Split(commas);
				if (items.Length != 4)
				{
					continue;
				}
				float x = 0.0f;
				if (!float.TryParse(items[0], out x))
				{
					break;
				}
				float y = 0.0f;
				if (!float.TryParse(items[1], out y))
				{
					break;
				}
				float z = 0.0f;
				if (!float.TryParse(items[2], out z))
				{
					break;
				}
				float w = 0.0f;
				if (!float.TryParse(items[3], out w))
				{
					break;
				}

				frame.Quaternions.Add(new Quaternion(x, y, z, w));
			}

			return frame;
		}

		protected void LoadQuaternions()
		{
			string path = "lb_final_quat.txt";
			if (!File.Exists(path))
			{
				path = Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar + path;
			}

			StreamReader streamReader = new StreamReader(path);

			int total = 0;
			int count = 0;
			bool parseHeader = true;
			while (!streamReader.EndOfStream)
			{
				string line = streamReader.ReadLine();

				if (parseHeader)
				{
					// Only the first line is a header; a non-integer there stops loading with
					// NumFrames 0.
					if (!int.TryParse(line, out count))
					{
						break;
					}

					// total starts at 0, so a negative header leaves NumFrames at 0 and a header
					// of 120 gives 120.
					total = total <= count ? count : total;
					parseHeader = false;
				}
				else
				{
					BoosterQuaternionFrame frame = ParseQuaternion(line);

					// Lines without six quaternions add nothing, yet NumFrames still comes from
					// the header, so track lengths can differ from it.
					if (frame.IsValid)
					{
						for (int i = 0; i < frame.Quaternions.Count; i++)
						{
							Quaternion q = frame.Quaternions[i];
							Animation.QuaternionSet.AddQuaternion(i, q.x, q.y, q.z, q.w);
						}
					}

					count--;
				}
			}

			streamReader.Close();

			Animation.NumFrames = total;

			Animation.QuaternionSet.ConvertQuaternionsToUnity();
		}
	}
}
