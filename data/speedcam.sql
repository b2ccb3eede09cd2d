-- Speed cameras read by 002_CyneRel and filled by 006_WeltaRel: x is the longitude, y the latitude.
CREATE TABLE speedcam (x REAL, y REAL, type INTEGER, speed INTEGER, dirtype INTEGER, direction INTEGER);
