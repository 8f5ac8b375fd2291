{
Outbreak Levels
Zedpedia
3
zedphoto
0
0
}
{
Each territory has an outbreak level. The higher the level, the more Zed in the city.
}
