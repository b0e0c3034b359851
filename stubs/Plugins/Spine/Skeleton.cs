// Stand-in for the Spine runtime (outside code, a renderer): skeletons, bones, slots, skins and attachments kept as data; only the members the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    /// <summary>A growable list that exposes its backing array.</summary>
    public class ExposedList<T> : IEnumerable<T>
    {
        /// <summary>
        /// Unlike the Spine runtime, which also scales the corners by the atlas region's original
        /// size and offset to undo whitespace stripping, this stub builds the four corners from
        /// width, height, scale, rotation and position alone.
        /// </summary>
        public T[] Items = new T[4];
        public int Count;

        public void Add(T item)
        {
            if (Count == Items.Length) Array.Resize(ref Items, Items.Length * 2);
            Items[Count++] = item;
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < Count; i++) yield return Items[i];
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class BoneData
    {
        public string name;
        public BoneData parent;
        public float x, y;

        public BoneData(string name, BoneData parent = null)
        {
            this.name = name;
            this.parent = parent;
        }
    }

    /// <summary>A bone; its world position is its parent's plus its own offset (skeleton space).</summary>
    public class Bone
    {
        public BoneData data;
        public Bone parent;
        public float x, y;
        public float worldX, worldY;

        public Bone(BoneData data, Bone parent)
        {
            this.data = data;
            this.parent = parent;
            SetToSetupPose();
        }

        public void SetToSetupPose() { x = data.x; y = data.y; }

        public void UpdateWorldTransform()
        {
            // Only the parent's world position plus this bone's local offset is summed. Rotation,
            // scale and shear, which the Spine runtime folds in through the parent's world matrix,
            // play no part, so world positions in this stub are translation only.
            worldX = (parent != null ? parent.worldX : 0f) + x;
            worldY = (parent != null ? parent.worldY : 0f) + y;
        }

        public override string ToString() => data.name;
    }

    public class SlotData
    {
        public string name;
        public BoneData boneData;
        public string attachmentName;
        public float r = 1f, g = 1f, b = 1f, a = 1f;

        public SlotData(string name, BoneData boneData)
        {
            this.name = name;
            this.boneData = boneData;
        }

        public string Name => name;
    }

    public class Slot
    {
        public SlotData data;
        public Bone bone;
        public float r, g, b, a;
        public Attachment attachment;

        public Slot(SlotData data, Bone bone)
        {
            this.data = data;
            this.bone = bone;
            SetColorToSetupPose();
        }

        public float R { get => r; set => r = value; }
        public float G { get => g; set => g = value; }
        public float B { get => b; set => b = value; }
        public float A { get => a; set => a = value; }

        public void SetColor(Color color) { r = color.r; g = color.g; b = color.b; a = color.a; }

        internal void SetColorToSetupPose() { r = data.r; g = data.g; b = data.b; a = data.a; }

        public override string ToString() => data.name;
    }

    public abstract class Attachment
    {
        protected Attachment(string name) { Name = name; }
        public string Name { get; private set; }
        public override string ToString() => Name;
    }

    /// <summary>An image from an atlas region, with its placement on the bone.</summary>
    public class RegionAttachment : Attachment
    {
        public float x, y, rotation, scaleX = 1f, scaleY = 1f, width, height;
        public float[] offset = new float[8];

        public RegionAttachment(string name) : base(name) { }

        public string Path { get; set; }
        public object RendererObject { get; set; }

        /// <summary>Recomputes the four corner offsets from size, scale, rotation and position.</summary>
        public void UpdateOffset()
        {
            float hw = width / 2f * scaleX, hh = height / 2f * scaleY;
            double rad = rotation * Math.PI / 180.0;
            float cos = (float)Math.Cos(rad), sin = (float)Math.Sin(rad);
            float[] corners = { -hw, -hh, -hw, hh, hw, hh, hw, -hh };
            for (int i = 0; i < 8; i += 2)
            {
                offset[i] = corners[i] * cos - corners[i + 1] * sin + x;
                offset[i + 1] = corners[i] * sin + corners[i + 1] * cos + y;
            }
        }
    }

    /// <summary>A polygon that draws nothing.</summary>
    public class BoundingBoxAttachment : Attachment
    {
        public BoundingBoxAttachment(string name) : base(name) { }
    }

    /// <summary>Attachments by slot index and name.</summary>
    public class Skin
    {
        private readonly Dictionary<KeyValuePair<int, string>, Attachment> attachments = new Dictionary<KeyValuePair<int, string>, Attachment>();
        private readonly List<KeyValuePair<int, string>> order = new List<KeyValuePair<int, string>>();

        public Skin(string name) { Name = name; }

        public string Name { get; private set; }

        public void AddAttachment(int slotIndex, string name, Attachment attachment)
        {
            var key = new KeyValuePair<int, string>(slotIndex, name);
            if (!attachments.ContainsKey(key)) order.Add(key);
            attachments[key] = attachment;
        }

        internal Attachment GetAttachment(int slotIndex, string name)
        {
            attachments.TryGetValue(new KeyValuePair<int, string>(slotIndex, name), out Attachment attachment);
            return attachment;
        }

        public void FindAttachmentsForSlot(int slotIndex, List<Attachment> attachments)
        {
            foreach (var key in order) if (key.Key == slotIndex) attachments.Add(this.attachments[key]);
        }

        public void FindNamesForSlot(int slotIndex, List<string> names)
        {
            foreach (var key in order) if (key.Key == slotIndex) names.Add(key.Value);
        }

        /// <summary>Puts this skin's attachments on the slots that show the same-named attachment of the old skin.</summary>
        internal void AttachAll(Skeleton skeleton, Skin oldSkin)
        {
            foreach (var key in oldSkin.order)
            {
                Slot slot = skeleton.slots.Items[key.Key];
                if (slot.attachment != oldSkin.attachments[key]) continue;
                Attachment attachment = GetAttachment(key.Key, key.Value);
                if (attachment != null) slot.attachment = attachment;
            }
        }

        public override string ToString() => Name;
    }

    /// <summary>An animation: a name and a length. The art's keys are not here, so it changes no bone or slot.</summary>
    public class Animation
    {
        public string name;
        public float duration;

        public Animation(string name, float duration)
        {
            this.name = name;
            this.duration = duration;
        }
    }

    public class SkeletonData
    {
        /// <summary>Length of an animation that the data doesn't hold.</summary>
        internal const float PlaceholderDuration = 1f;

        public string name;
        public ExposedList<BoneData> bones = new ExposedList<BoneData>();
        public ExposedList<SlotData> slots = new ExposedList<SlotData>();
        public ExposedList<Skin> skins = new ExposedList<Skin>();
        public ExposedList<Animation> animations = new ExposedList<Animation>();
        public Skin defaultSkin;

        public SkeletonData()
        {
            defaultSkin = new Skin("default");
            skins.Add(defaultSkin);
        }

        public Skin FindSkin(string skinName)
        {
            foreach (Skin skin in skins) if (skin.Name == skinName) return skin;
            return null;
        }

        public Animation FindAnimation(string animationName)
        {
            foreach (Animation animation in animations) if (animation.name == animationName) return animation;
            return null;
        }

        /// <summary>The named animation, or a blank one of the placeholder length when the data doesn't hold it.</summary>
        internal Animation FindOrPlaceholder(string animationName)
            => FindAnimation(animationName) ?? new Animation(animationName, PlaceholderDuration);
    }

    /// <summary>A skeleton instance: bones, slots, the current skin and a tint.</summary>
    public class Skeleton
    {
        public SkeletonData data;
        public ExposedList<Bone> bones = new ExposedList<Bone>();
        public ExposedList<Slot> slots = new ExposedList<Slot>();
        public Skin skin;
        public float r = 1f, g = 1f, b = 1f, a = 1f;

        public Skeleton(SkeletonData data)
        {
            this.data = data;
            Dictionary<BoneData, Bone> made = new Dictionary<BoneData, Bone>();
            foreach (BoneData boneData in data.bones)
            {
                Bone bone = new Bone(boneData, boneData.parent != null && made.ContainsKey(boneData.parent) ? made[boneData.parent] : null);
                made[boneData] = bone;
                bones.Add(bone);
            }
            foreach (SlotData slotData in data.slots)
                slots.Add(new Slot(slotData, slotData.boneData != null && made.ContainsKey(slotData.boneData) ? made[slotData.boneData] : null));
            SetSlotsToSetupPose();
            UpdateWorldTransform();
        }

        public Skin Skin { get => skin; set => SetSkin(value); }
        public float A { get => a; set => a = value; }

        /// <summary>
        /// An unknown skin name falls back to the default skin in this stub, while the Spine
        /// runtime throws an ArgumentException instead.
        /// </summary>
        public void SetSkin(string skinName) => SetSkin(data.FindSkin(skinName) ?? data.defaultSkin);

        /// <summary>As Spine does: with a skin already set, its shown attachments are swapped for the new skin's same-named ones; otherwise the slots' setup attachments are looked up in the new skin.</summary>
        public void SetSkin(Skin newSkin)
        {
            if (newSkin != null)
            {
                if (skin != null) newSkin.AttachAll(this, skin);
                else
                {
                    for (int i = 0; i < slots.Count; i++)
                    {
                        string name = slots.Items[i].data.attachmentName;
                        if (name == null) continue;
                        Attachment attachment = newSkin.GetAttachment(i, name);
                        if (attachment != null) slots.Items[i].attachment = attachment;
                    }
                }
            }
            skin = newSkin;
        }

        public void SetToSetupPose()
        {
            SetBonesToSetupPose();
            SetSlotsToSetupPose();
        }

        private void SetBonesToSetupPose()
        {
            foreach (Bone bone in bones) bone.SetToSetupPose();
        }

        public void SetSlotsToSetupPose()
        {
            for (int i = 0; i < slots.Count; i++)
            {
                Slot slot = slots.Items[i];
                slot.SetColorToSetupPose();
                slot.attachment = slot.data.attachmentName == null ? null : GetAttachment(i, slot.data.attachmentName);
            }
        }

        /// <summary>From the current skin, then the default skin.</summary>
        internal Attachment GetAttachment(int slotIndex, string attachmentName)
        {
            Attachment attachment = skin != null ? skin.GetAttachment(slotIndex, attachmentName) : null;
            return attachment ?? data.defaultSkin?.GetAttachment(slotIndex, attachmentName);
        }

        /// <summary>The named bone, or a blank placeholder bone at the root when the data doesn't hold it.</summary>
        public Bone FindBone(string boneName)
        {
            foreach (Bone bone in bones) if (bone.data.name == boneName) return bone;
            // Where the Spine runtime returns null for a name no bone has, this stub returns a new
            // parentless bone whose world position is (0, 0). It is never added to bones, so each
            // miss builds a fresh one and changes made to it touch no bone of the skeleton.
            Bone placeholder = new Bone(new BoneData(boneName), null);
            placeholder.UpdateWorldTransform();
            return placeholder;
        }

        public int FindSlotIndex(string slotName)
        {
            for (int i = 0; i < slots.Count; i++) if (slots.Items[i].data.name == slotName) return i;
            return -1;
        }

        public void UpdateWorldTransform()
        {
            foreach (Bone bone in bones) bone.UpdateWorldTransform();
        }
    }
}
