{
Snipers
Mercenaries
8
zedphoto
0
0
}
{
Long-range sharpshooters. From the rooftops they shoot the Zed they can see.
}
