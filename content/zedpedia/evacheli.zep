{
Evacuation Helicopter
Mercenaries
6
zedphoto
0
0
}
{
The helicopter lands, loads civilians and carries them out of the city.
}
