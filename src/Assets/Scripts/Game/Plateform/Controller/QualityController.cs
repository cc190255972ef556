/*
 * Each frame, chooses the antialiasing and shadow resolution from the current place's quality
 * presets and applies them to the camera's PostProcessLayer and QualitySettings, writing only
 * values that differ. The platform's quality mode picks the preset: medium and low use the place's
 * own presets, while high uses the gen8 preset on GEN8 platforms and built-in defaults otherwise.
 * Manual switches set lockQuality, which keeps the chosen values until the current place changes.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class QualityController {
    public enum GenerationLevel {
        GEN8_LOW,GEN8,GEN9
    }

    public enum QualityMode {
        HIGH,MEDIUM,LOW
    }

    public enum DecorsOptimizerMode {
        NO,MERGE_ONLY,SIMPLIFY_OLNY,BOTH
    }

    /// <summary>
    /// SMAA quality used whenever fastMode is off; fastMode replaces SMAA with FXAA.
    /// </summary>
    private SubpixelMorphologicalAntialiasing.Quality aaQuality;
    private ShadowResolution shadowResolution;

    private bool fastMode;

    /// <summary>
    /// Compared by instance ID to detect a place change, which clears lockQuality.
    /// </summary>
    private Place previousPlace;
    private bool lockQuality;

    public QualityController() {
        aaQuality = SubpixelMorphologicalAntialiasing.Quality.High;
        shadowResolution = ShadowResolution.VeryHigh;
        previousPlace = null;
        lockQuality = false;

        fastMode = false;
    }

    public void Loop() {
        GameController gameController = GameController.GetInstance();
        AbstractPlateform abstractPlateform = gameController.GetPlateformController();
        PostProcessLayer postProcessLayer = gameController.GetCameraController().GetPostProcessLayer();

        QualityMode qualityMode = abstractPlateform.GetQualityMode();
        Place currentPlace = gameController.GetPlaceController().GetCurrentPlace();

        if(previousPlace == null || currentPlace.GetInstanceID() != previousPlace.GetInstanceID()) {
            previousPlace = currentPlace;
            lockQuality = false;
        }

        if(!lockQuality) {
            switch(qualityMode) {
                case QualityMode.MEDIUM:
                    ApplyPlaceQuality(currentPlace.mediumQuality);

                    break;
                case QualityMode.LOW:
                    ApplyPlaceQuality(currentPlace.lowQuality);

                    break;
                default:
                    switch(abstractPlateform.GetGenerationLevel()) {
                        case GenerationLevel.GEN8:
                            ApplyPlaceQuality(currentPlace.gen8Quality);
                            // GEN8 always forces VeryHigh shadows over the preset, while GEN8_LOW
                            // keeps the preset's shadows.
                            shadowResolution = ShadowResolution.VeryHigh;
                            break;
                        case GenerationLevel.GEN8_LOW:
                            ApplyPlaceQuality(currentPlace.gen8Quality);
                            break;
                        default:
                            ApplyPlaceQuality(null);
                            break;
                    }

                    break;
            }
        }


        if(fastMode) {
            if(postProcessLayer.antialiasingMode != PostProcessLayer.Antialiasing.FastApproximateAntialiasing) {
                postProcessLayer.antialiasingMode = PostProcessLayer.Antialiasing.FastApproximateAntialiasing;
                postProcessLayer.fastApproximateAntialiasing.fastMode = true;
            }
        } else {
            if(postProcessLayer.antialiasingMode != PostProcessLayer.Antialiasing.SubpixelMorphologicalAntialiasing || postProcessLayer.subpixelMorphologicalAntialiasing.quality != aaQuality) {
                postProcessLayer.antialiasingMode = PostProcessLayer.Antialiasing.SubpixelMorphologicalAntialiasing;
                postProcessLayer.subpixelMorphologicalAntialiasing.quality = aaQuality;
            }
        }

        if(QualitySettings.shadowResolution != shadowResolution) {
            QualitySettings.shadowResolution = shadowResolution;
        }
    }

    /// <summary>
    /// A null preset means SMAA High and VeryHigh shadows. When the preset defines zoom values and
    /// a close zoom is active, those are used instead. fastMode is always cleared, so FXAA only
    /// comes from SwitchAAQuality.
    /// </summary>
    private void ApplyPlaceQuality(Place.PlaceQuality placeQuality) {
        if(placeQuality == null) {
            aaQuality = SubpixelMorphologicalAntialiasing.Quality.High;
            shadowResolution = ShadowResolution.VeryHigh;
        } else {
            if(placeQuality.specificOnZoom && GameController.GetInstance().GetUIController().closeZoomUI.IsOnZoom()) {
                aaQuality = placeQuality.aaQualityZoom;
                shadowResolution = placeQuality.shadowResolutionZoom;
            } else {
                aaQuality = placeQuality.aaQuality;
                shadowResolution = placeQuality.shadowResolution;
            }
        }
        fastMode = false;
    }

    /// <summary>
    /// Cycles SMAA High, then FXAA, then SMAA Low, then Medium, then back to High, using the Low =
    /// 0, Medium = 1, High = 2 order of the SMAA quality enum. The choice then stays locked until
    /// the place changes.
    /// </summary>
    public void SwitchAAQuality() {
        if(fastMode) {
            aaQuality = SubpixelMorphologicalAntialiasing.Quality.Low;
            fastMode = false;
        } else if(aaQuality == SubpixelMorphologicalAntialiasing.Quality.High) {
            aaQuality = SubpixelMorphologicalAntialiasing.Quality.Low;
            fastMode = true;
        } else {
            aaQuality = (SubpixelMorphologicalAntialiasing.Quality) (((int) aaQuality + 1) % 3);
        }

        lockQuality = true;
    }

    public void SwitchShadowResolution() {
        // Steps through the four values Low, Medium, High and VeryHigh (0 to 3), wrapping back to
        // Low, and locks the choice until the place changes.
        shadowResolution = (ShadowResolution) (((int) shadowResolution + 1) % 4);

        lockQuality = true;
    }

    public string GetAAQuality() {
        if(fastMode) {
            return "FXAA";
        }
        return "SMAA-" + aaQuality.ToString();
    }
    public ShadowResolution GetShadowResolution() {
        return shadowResolution;
    }
}
