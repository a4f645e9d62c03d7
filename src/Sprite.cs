/*
 * Plays sprite-sheet animations on this object's renderer by changing the main texture's offset
 * and scale step by step. Clips are SpriteClip objects, loaded at Awake from an XML asset through
 * XMLdata, or added with AddClip. Play starts the SpriteAnimation coroutine for one clip by name.
 * Enqueue holds clips while one is playing, and the coroutine starts the next one when a finite
 * clip ends. The parameterless Play runs every clip in list order through TimeLineAnimation.
 * PlayStep and OnFinished messages go to the GameObject at each completed pass and at the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Sprite : MonoBehaviour {
    public int FPS;
    public Texture2D[] texture;
    public Shader Shader;
    public SpriteClip Animation;
    public List<SpriteClip> Animations = new List<SpriteClip>();
    public string currentAnimation = string.Empty;
    /// <summary>
    /// Name of the clip that the two-string Play chains to when the current finite clip ends; empty
    /// means none.
    /// </summary>
    private string nextAnimation = string.Empty;
    /// <summary>
    /// Clips waiting for the running clip to end; SpriteAnimation starts the one at the head when
    /// it finishes.
    /// </summary>
    private Queue<SpriteClip> _animationQueue;
    public TextAsset XmlAnimData;

    private bool _isPlaying;
    private bool _isLoop;

    public bool IsBillboarded = false;

    /// <summary>
    /// When set, any frame whose offset x is 0 scrolls the texture by Xspeed and Yspeed instead of
    /// jumping to that cell.
    /// </summary>
    public bool OffsetAnimator;
    public float Xspeed;
    public float Yspeed;

    void Awake() {
        _animationQueue = new Queue<SpriteClip>();
        _isPlaying = false;
        SetUp();
    }

    /// <summary>
    /// Loads the XML clips first. Then, if no clip was assigned, it picks the first one and shows
    /// its first frame. With no clips the material is left as it is.
    /// </summary>
    public void SetUp() {
        ReadXmlAnimFile();
        if (Animation == null && Animations.Count > 0) {
            Animation = Animations[0];
            CreateMaterial(Shader);
        }
    }

    /// <summary>
    /// Stores nAnimation as the follow-up even when no clip is named name. It then restarts
    /// playback at frame 0 for each clip with that name. The follow-up only runs after a clip with
    /// a nonzero loop count, since looping clips never end.
    /// </summary>
    public void Play(string name, string nAnimation, int fps=0) {
        nextAnimation = nAnimation;
        foreach (SpriteClip clip in Animations) {
            if (clip.animName == name) {
                Stop();
                currentAnimation = name;
                this.Animation = clip;
                int firstFrame = 0;
                // An fps of 0 keeps the clip's current rate. Any other value recomputes the clip's
                // Length, and the change stays for later plays.
                if (fps != 0) {
                    clip.SetFPS(fps);
                }
                // Started by name so that Stop can end it with StopCoroutine using the same name.
                StartCoroutine("SpriteAnimation", firstFrame);
            }
        }
    }

    public void Play(string name, bool random=false, bool destroy=false, int fps=0) {
        if (destroy) {
            _animationQueue.Clear();
        }

        foreach (SpriteClip clip in Animations) {
            if (clip.animName == name) {
                Stop();
                currentAnimation = name;
                this.Animation = clip;
                int firstFrame = 0;
                if (random) {
                    // The integer Random.Range excludes its upper bound, so the start frame is 0
                    // to frames minus 2; with 8 frames, it is 0 to 6.
                    firstFrame = Random.Range(0, Animation.frames.Length - 1);
                }
                if (fps != 0) {
                    clip.SetFPS(fps);
                }
                StartCoroutine("SpriteAnimation", firstFrame);
            }
        }
    }

    /// <summary>
    /// While another clip plays, this one waits in the queue and starts when that one ends;
    /// otherwise it starts at once.
    /// </summary>
    public void Enqueue(string name, bool random=false, bool destroy=false, int fps=0) {
        if (destroy) {
            _animationQueue.Clear();
        }

        foreach (SpriteClip clip in Animations) {
            if (clip.animName == name) {
                // _isPlaying is cleared only at the end of a finite clip. So after a looping clip
                // or after Stop, the clip is queued rather than started.
                if (_isPlaying) {
                    _animationQueue.Enqueue(clip);
                    continue;
                }
                // Unlike Play, this path neither calls Stop nor updates currentAnimation.
                this.Animation = clip;
                int firstFrame = 0;
                if (random) {
                    firstFrame = Random.Range(0, Animation.frames.Length - 1);
                }
                if (fps != 0) {
                    clip.SetFPS(fps);
                }
                StartCoroutine("SpriteAnimation", firstFrame);
            }
        }
    }

    public void Play() {
        StartCoroutine("TimeLineAnimation", Animations.ToArray());
    }

    public void Stop() {
        StopCoroutine("SpriteAnimation");
        StopCoroutine("TimeLineAnimation");
    }

    /// <summary>
    /// Does nothing without an XML asset. Each record gives, in XMLdata's order: name, index into
    /// texture, start and end frame, comma-separated sequence, rows, columns and loop count. The
    /// sprite's own FPS is used for every clip, and any non-integer field makes int.Parse throw.
    /// </summary>
    private void ReadXmlAnimFile() {
        if (XmlAnimData) {
            XMLdata xmldata = new XMLdata();
            List<string[]> dataList = xmldata.ReadXMLAnimData(XmlAnimData.text);

            for (int i = 0; i < dataList.Count; i++) {
                char[] tag = new char[]{','};
                string[] framelist = dataList[i][4].Split(tag);
                int[] frameSequence = new int[framelist.Length];
                int p = 0;

                foreach (string frame in framelist) {
                    // Empty entries, such as the one after a trailing comma, are skipped; p counts
                    // only the slots that get filled.
                    if (frame != string.Empty) {
                        frameSequence[p] = int.Parse(frame);
                        p++;
                    }
                }
                AddClip(texture[int.Parse(dataList[i][1])], dataList[i][0], int.Parse(dataList[i][2]), int.Parse(dataList[i][3]), frameSequence, int.Parse(dataList[i][5]), int.Parse(dataList[i][6]), int.Parse(dataList[i][7]), FPS);
            }
        }
    }

    public void AddClip(Texture2D tex, string name, int startframe, int endframe, int[] frameSequence, int rows, int columns, int NumLoop, int fps) {
        SpriteClip sprClip = new SpriteClip(tex, name, startframe, endframe, frameSequence, rows, columns, NumLoop, fps);
        Animations.Add(sprClip);
    }

    /// <summary>
    /// Removes the first clip with that name. The break leaves the foreach right after the removal,
    /// because the next enumeration step over a changed list would throw.
    /// </summary>
    public void RemoveClip(string name) {
        foreach (SpriteClip clip in Animations) {
            if (clip.animName == name) {
                Animations.Remove(clip);
                break;
            }
        }
    }

    /// <summary>
    /// Each step shows frame i and then waits Length / frames.Length seconds, which is 1/fps. For
    /// example, 12 frames at 24 fps give Length 0.5 and a wait of about 0.0417 s. A LoopTimes of 0
    /// loops forever; otherwise the clip plays LoopTimes passes and then hands on.
    /// </summary>
    private IEnumerator SpriteAnimation(int firstFrame) {
        int i = firstFrame;
        this._isPlaying = true;

        if (Animation.LoopTimes == 0) {
            this._isLoop = true;

            while (true) {
                if (i > Animation.frames.Length - 1) {
                    i = 0;
                    gameObject.SendMessage("PlayStep", null, SendMessageOptions.DontRequireReceiver);
                }

                // Scrolling: each step moves the offset by speed × the last frame's deltaTime ×
                // 0.01, so Xspeed 50 at deltaTime 0.02 adds 0.01. Any axis that leaves [-1, 1] is
                // reset to 0.
                if (Animation.SetFrame(i).Value.x == 0 && OffsetAnimator) {
                    renderer.material.SetTextureOffset("_MainTex", renderer.material.GetTextureOffset("_MainTex") + new Vector2(Xspeed * Time.deltaTime * 0.01f, Yspeed * Time.deltaTime * 0.01f));

                    if (renderer.material.GetTextureOffset("_MainTex").y < -1 || renderer.material.GetTextureOffset("_MainTex").y > +1) {
                        renderer.material.SetTextureOffset("_MainTex", new Vector2(renderer.material.GetTextureOffset("_MainTex").x, 0));
                    }
                    if (renderer.material.GetTextureOffset("_MainTex").x < -1 || renderer.material.GetTextureOffset("_MainTex").x > +1) {
                        renderer.material.SetTextureOffset("_MainTex", new Vector2(0, renderer.material.GetTextureOffset("_MainTex").y));
                    }
                }
                else {
                    renderer.material.SetTextureOffset("_MainTex", Animation.SetFrame(i).Value);
                }

                renderer.material.SetTextureScale("_MainTex", Animation.SetFrame(i).Key);
                yield return new WaitForSeconds(Animation.Length / Animation.frames.Length);
                i++;
            }
        }
        else {
            int loop = 0;

            while (loop < Animation.LoopTimes) {
                // Here a wrap step shows nothing and does not wait, so each pass shows
                // frames.Length frames. The loop ends after LoopTimes wraps; for example,
                // LoopTimes 2 from frame 0 shows every frame twice.
                if (i > Animation.frames.Length - 1) {
                    i = 0;
                    loop++;
                    gameObject.SendMessage("PlayStep", null, SendMessageOptions.DontRequireReceiver);
                }
                else {
                    if (Animation.SetFrame(i).Value.x == 0 && OffsetAnimator) {
                        renderer.material.SetTextureOffset("_MainTex", renderer.material.GetTextureOffset("_MainTex") + new Vector2(Xspeed * Time.deltaTime * 0.01f, Yspeed * Time.deltaTime * 0.01f));

                        if (renderer.material.GetTextureOffset("_MainTex").y < -1 || renderer.material.GetTextureOffset("_MainTex").y > +1) {
                            renderer.material.SetTextureOffset("_MainTex", new Vector2(renderer.material.GetTextureOffset("_MainTex").x, 0));
                        }
                        if (renderer.material.GetTextureOffset("_MainTex").x < -1 || renderer.material.GetTextureOffset("_MainTex").x > +1) {
                            renderer.material.SetTextureOffset("_MainTex", new Vector2(0, renderer.material.GetTextureOffset("_MainTex").y));
                        }
                    }
                    else {
                        renderer.material.SetTextureOffset("_MainTex", Animation.SetFrame(i).Value);
                    }

                    renderer.material.SetTextureScale("_MainTex", Animation.SetFrame(i).Key);
                    yield return new WaitForSeconds(Animation.Length / Animation.frames.Length);
                    i++;
                }
            }

            // OnFinished carries the clip name, and no receiver is required.
            gameObject.SendMessage("OnFinished", Animation.animName, SendMessageOptions.DontRequireReceiver);

            if (nextAnimation != string.Empty) {
                // Play sets the follow-up to empty, so the chain goes only one clip deep.
                Play(nextAnimation, string.Empty, 0);
            }
        }
        this._isPlaying = false;

        // A queued clip starts at frame 0 with its current FPS, and the rest of the queue is kept.
        if (_animationQueue.Count > 0) {
            SpriteClip anim = _animationQueue.Dequeue();
            Play(anim.animName, false, false, 0);
        }
    }

    /// <summary>
    /// Plays each clip for LoopTimes passes in array order and switches to the clip's own texture.
    /// A clip with LoopTimes 0 is skipped entirely. Unlike SpriteAnimation, a wrap here shows frame
    /// 0 straight away. OnFinished is sent once at the end, without a name.
    /// </summary>
    private IEnumerator TimeLineAnimation(SpriteClip[] timeline) {
        Debug.Log(timeline.Length);
        for (int z = 0; z < timeline.Length; z++) {
            int i = 0;
            int loop = 0;

            while (loop < timeline[z].LoopTimes) {
                if (i > timeline[z].frames.Length - 1) {
                    i = 0;
                    loop++;
                }

                renderer.material.SetTexture("_MainTex", timeline[z].texture);
                renderer.material.SetTextureOffset("_MainTex", timeline[z].SetFrame(i).Value);
                renderer.material.SetTextureScale("_MainTex", timeline[z].SetFrame(i).Key);
                yield return new WaitForSeconds(timeline[z].Length / timeline[z].frames.Length);
                i++;
            }
        }
        gameObject.SendMessage("OnFinished");
    }

    /// <summary>
    /// A given texture replaces slot 0 first. The material then shows texture[0] at the first frame
    /// of Animation, so Animation must be set before this call.
    /// </summary>
    public void CreateMaterial(Shader shader, Texture2D tex=null, bool force = false) {
        if (tex != null) {
            texture[0] = tex;
        }

        renderer.material.mainTexture = texture[0];
        renderer.material.SetTexture("_MainTex", texture[0]);
        renderer.material.SetTextureOffset("_MainTex", Animation.SetFrame(0).Value);
        renderer.material.SetTextureScale("_MainTex", Animation.SetFrame(0).Key);
    }

    /// <summary>
    /// Puts the given material on the renderer, stores tex in slot 0 and shows Animation's first
    /// frame on it.
    /// </summary>
    public void CreateSharedMaterial(Material material, Texture2D tex) {
        renderer.material = material;
        texture[0] = tex;
        renderer.material.mainTexture = texture[0];
        renderer.material.SetTexture("_MainTex", texture[0]);
        renderer.material.SetTextureOffset("_MainTex", Animation.SetFrame(0).Value);
        renderer.material.SetTextureScale("_MainTex", Animation.SetFrame(0).Key);
    }

    /// <summary>
    /// With billboarding on, the object turns every frame to face the main camera, with world up as
    /// its up.
    /// </summary>
    void Update() {
        if (IsBillboarded) {
            transform.LookAt(Camera.mainCamera.transform.position, Vector3.up);
        }
    }

    public bool IsPlaying() {
        return this._isPlaying;
    }

    public bool IsLoop() {
        return this._isLoop;
    }
}
