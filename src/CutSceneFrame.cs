/*
 * Holds one cutscene frame: its timing, its music and a set of sprites, each driven by an ordered
 * list of transitions read from XML. Initialize creates a GMSprite object for each Image node and
 * groups that node's Transition children under it. UpdatePolled stores the current time, and each
 * Play call starts at most one transition for every sprite whose start time has been reached.
 * FrameFinishedPlaying reports when every list has been run through and its last transition has
 * stopped.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;

class CutSceneFrame
{
    //Dictionary of List<CutsceneTransition>.
    //Each List<CutsceneTransition> is two/three animations that are attributed to
    // one sprite and done within a frame.
    private Dictionary<string, List<CutsceneTransition>> _spriteMap = new Dictionary<string, List<CutsceneTransition>>();
    /// <summary>
    /// Start time of each sprite, stored under the same numbered key as in _spriteMap; Play skips a
    /// sprite whose start is later than the polled time.
    /// </summary>
    private Dictionary<string, float> _imagestart = new Dictionary<string, float>();
    
    public string _framename = string.Empty;
    public Vector2 _framestartend;
    public string _bgmtoplay = string.Empty;
    public bool _playing;

    private float _polledtime;
    /// <summary>
    /// Index of the next transition to start in each list. Each list is a distinct object, so
    /// keying by reference keeps every sprite's position separate.
    /// </summary>
    private Dictionary<List<CutsceneTransition>, int> _indxes = new Dictionary<List<CutsceneTransition>, int>();

    public void Initialize(XmlNode nodes)
    {
        GMSprite spr = null;
        string imagestr = string.Empty;

        //initializes the frame's start and end times, bgm and name
        XmlAttributeCollection col = nodes.Attributes;

        _framestartend.x = float.Parse(col.GetNamedItem("framestart").Value, CultureInfo.InvariantCulture);
        Debug.Log(_framestartend.x);
        _framestartend.y = float.Parse(col.GetNamedItem("framelength").Value, CultureInfo.InvariantCulture);

        _bgmtoplay = col.GetNamedItem("BGM").Value;

        _framename = col.GetNamedItem("name").Value;

        float layer = 0f;
        int keyChk = 0;
        //Each frame has an image, with transitions attributed to it.
        //Each image is imagestringsymbol.png, so 1Hero_Intro.png, 2Faith.png, 3Faith_Really.png, etc.
        //The number is appended in the case of duplicate images.
        foreach (XmlNode frameNode in nodes)
        {
            //Used to initialize a dictionary.
            //One image will have a record of all transitions attributed to it.
            //We draw each image in the order it appears in the cutsceneData file.
            //so 1Image, then 2Image, then 3Image.
            if(frameNode.Name == "Image")
            {
                imagestr = frameNode.Attributes.GetNamedItem("filename").Value;

                GameObject SpriteForTransition = new GameObject();
                SpriteForTransition.name = "sprite";
                spr = SpriteForTransition.AddComponent<GMSprite>();
                layer += 1;

                // The running count prefixes the file name so repeated images get distinct keys: a
                // second Faith.png becomes 2Faith.png and does not collide in Dictionary.Add.
                keyChk += 1;
                imagestr = keyChk.ToString() + imagestr;

                //keep track of the transitions.
                _spriteMap.Add(imagestr, new List<CutsceneTransition>());

                float imagestart = float.Parse(frameNode.Attributes.GetNamedItem("imagestart").Value, CultureInfo.InvariantCulture);
                _imagestart.Add(imagestr, imagestart);


                _indxes.Add(_spriteMap[imagestr], 0);

                if (imagestart > 0)
                {
                    spr.SetVisible(false);
                }
            }

            // Transition children are attached to the sprite and key set by the latest Image node.
            foreach (XmlNode transitionNode in frameNode)
            {
                //Add each transition to its parent.
                if (transitionNode.Name == "Transition")//collect from xml
                {
                    List<string> types = new List<string>();
                    types.Add("MOVE");
                    types.Add("STILL");
                    types.Add("FADE");

                    CutsceneTransition trans = new CutsceneTransition();
                    string transitiontype = transitionNode.Attributes.GetNamedItem("type").Value;

                    // For every type but STILL, the y values are flipped against the screen height
                    // and the sprite height: with a screen height of 600, a sprite 100 tall and an
                    // offsetY of 50, y becomes 450.
                    Vector2 initposition = new Vector2(float.Parse(transitionNode.Attributes.GetNamedItem("offsetX").Value, CultureInfo.InvariantCulture),
                                                       GlobalVariables.SCREENHEIGHT - spr.GetSize().y - float.Parse(transitionNode.Attributes.GetNamedItem("offsetY").Value, CultureInfo.InvariantCulture));
                    Vector2 endposition = new Vector2(float.Parse(transitionNode.Attributes.GetNamedItem("destX").Value, CultureInfo.InvariantCulture), 
                                                      GlobalVariables.SCREENHEIGHT - spr.GetSize().y - float.Parse(transitionNode.Attributes.GetNamedItem("destY").Value, CultureInfo.InvariantCulture));

                    if (transitionNode.Attributes.GetNamedItem("type").Value == "STILL")
                    {
                        initposition = new Vector2(float.Parse(transitionNode.Attributes.GetNamedItem("offsetX").Value, CultureInfo.InvariantCulture), 
                                                      float.Parse(transitionNode.Attributes.GetNamedItem("offsetY").Value, CultureInfo.InvariantCulture));
                        endposition = new Vector2(float.Parse(transitionNode.Attributes.GetNamedItem("destX").Value, CultureInfo.InvariantCulture),
                                                      float.Parse(transitionNode.Attributes.GetNamedItem("destY").Value, CultureInfo.InvariantCulture));

                        
                    }

                    Vector2 alpha = new Vector2(float.Parse(transitionNode.Attributes.GetNamedItem("startAlpha").Value, CultureInfo.InvariantCulture),
                                                      float.Parse(transitionNode.Attributes.GetNamedItem("endAlpha").Value, CultureInfo.InvariantCulture));


                    // Speed is divided by 1000, so a speed of 1500 gives a timer of 1.5.
                    float spd = float.Parse(transitionNode.Attributes.GetNamedItem("speed").Value, CultureInfo.InvariantCulture) / 1000f;
                    // Only the exact text True counts as looping; true in lower case gives false.
                    bool isloop = transitionNode.Attributes.GetNamedItem("isLoop").Value == "True";

                    trans._alphastart = alpha;
                    trans._endposition = endposition;
                    trans._loop = isloop;
                    trans._spr = spr;
                    trans._startposition = initposition;
                    trans._timer = spd;
                    // The type comes from the position of its text in the list above: MOVE is 0,
                    // STILL is 1 and FADE is 2.
                    trans._type = (cutsceneTransitions)types.IndexOf(transitiontype);

                    // When a sprite's first transition starts at alpha 0, the sprite is made
                    // transparent now so it does not show before that transition runs.
                    if (_spriteMap[imagestr].Count == 0 && alpha.x == 0f)
                    {
                        spr.SetAlpha(0f);
                    }
                    _spriteMap[imagestr].Add(trans);
                }
            }
        }
    }

    /// <summary>
    /// Play and UpdateUnplayed compare start times against this value, so it must be updated before
    /// they are called.
    /// </summary>
    public void UpdatePolled(float polled)
    {
        _polledtime = polled;
    }

    public void Play()
    {
        _playing = true;

        // Each sprite whose start time is not later than the polled time may advance by one
        // transition per call.
        foreach(KeyValuePair<string, List<CutsceneTransition>> dick in _spriteMap)
        {
            //don't play if the sprite is not ready.
            if(_imagestart[dick.Key] > _polledtime)
            {
                continue;
            }

            List<CutsceneTransition> transitions = dick.Value;

            // The next transition starts only when it is the first in its list or when the one
            // before it is no longer in play, so a sprite's transitions run one after another.
            bool prevframeplayed = true;

            //checks if the previous transition has ended playing (all played)
            if ((_indxes[transitions] != 0 && transitions[_indxes[transitions] - 1]._inPlay == false) || _indxes[transitions] == 0)
            {
            }
            else prevframeplayed = false;

            //plays all transitions within the list
            if (_indxes[transitions] < transitions.Count && prevframeplayed)
            {
                // The transition receives this frame, and the index moves on as soon as the
                // transition has been started.
                transitions[_indxes[transitions]].process(this);
                _indxes[transitions]++;
            }
        }
    }

    public void UpdateUnplayed()
    {
        if (!_playing)
        {
            return;
        }

        foreach(KeyValuePair<string, List<CutsceneTransition>> dick in _spriteMap)
        {
            // The comparison is strict here, so a sprite whose start equals the polled time is
            // left for a direct Play call.
            if (_imagestart[dick.Key] < _polledtime)
            {
                List<CutsceneTransition> transitions = dick.Value;
                // The first sprite found that is due but has not started its first transition
                // triggers a single Play, which then walks all sprites.
                if (transitions.Count > 0 && _indxes[transitions] == 0 && transitions[0]._inPlay == false)
                {
                    Play();
                    break;
                }
            }
        }
        

    }

    public bool FrameFinishedPlaying()
    {
        bool finishedplaying = true;

        // An empty list counts as finished, since its index 0 equals its count.
        foreach (List<CutsceneTransition> transitionlist in _spriteMap.Values)
        {
            if (_indxes[transitionlist] != transitionlist.Count)
            {
                finishedplaying = false;
            }

            // Even once every transition has been started, the frame is unfinished while the last
            // transition of any list is still in play.
            if (transitionlist.Count > 0 && _indxes[transitionlist] == transitionlist.Count && transitionlist[_indxes[transitionlist] - 1]._inPlay)
            {
                finishedplaying = false;
            }
        }
       
        return finishedplaying;
    }    

}
